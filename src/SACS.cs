/*
 * Adaptive nest search that minimizes funcaoObjetivo; each nest carries its own pa, from a low
 * range [0.05, 0.20) or a high range [0.85, 0.90). One call to iteracaoAlgoritmo runs a random
 * walk, then a differential move per nest, then the pa-masked abandonment step. Before each nest's
 * differential move, configuracaoParametro may redraw its pa. After the abandonment step, the code
 * counts the successful moves made under each range. Those counts steer which range is favoured in
 * the next generation. Out-of-range coordinates are reflected at the bounds rather than clamped.
 */
using System;

namespace SeriesTemporais
{
    public class SACS
    {
        //Variaveis
        public int numeroNinhos;
        public int numeroIteracoes;
        int dimensoes;
        public double minX, maxX;
        public NinhoSACS[] ninhos;
        public NinhoSACS melhorNinhoGlobal;
        public NinhoSACS melhorNinhoAtual;
        Random random = new Random();
        FuncaoObjetivo funcaoObjetivo;
        /// <summary>
        /// Counts of nests whose last differential move succeeded under a low-range pa (sucesso1)
        /// or a high-range pa (sucesso2). They are set at the end of a generation, read by
        /// configuracaoParametro in the next one, and start at 0.
        /// </summary>
        int sucesso1, sucesso2;

        // Construtores
        public SACS(int numeroNinhos, int dimensoes, int numeroIteracoes, FuncaoObjetivo funcaoObjetivo)
        {
            this.funcaoObjetivo = funcaoObjetivo;
            this.numeroNinhos = numeroNinhos;
            this.numeroIteracoes = numeroIteracoes;
            this.dimensoes = dimensoes;
            this.minX = funcaoObjetivo.min;
            this.maxX = funcaoObjetivo.max;

            criarProblema();
        }

        //Metodos
        public void criarProblema()
        {
            iniciarNinhos();
            memorizarMelhorNinho();
        }
        /// <summary>
        /// Gera N ninhos pela distribuição Uniforme
        /// </summary>
        public void iniciarNinhos()
        {
            ninhos = new NinhoSACS[numeroNinhos];

            for (int a = 0; a < numeroNinhos; a++)
            {
                iniciarNinho(a);
            }

            melhorNinhoGlobal = ninhos[0];
        }
        /// <summary>
        /// Gera um unico ninho pela distribuição Uniforme
        /// </summary>
        public void iniciarNinho(int indice)
        {
            double[] posicao = new double[dimensoes];

            for (int a = 0; a < dimensoes; a++)
                posicao[a] = (maxX - minX) * random.NextDouble() + minX;

            double fitness = funcaoObjetivo.calcularValorFuncaoObjetivo(posicao);

            //Gera inicialmente uma distribuição uniforme do label que é feito posteriormente utilizado EQ. 3
            double pa = 0.05 + 0.15 * random.NextDouble();

            //Inicializa os dados do label
            double[] label = new double[2];
            // label[0] flags whether the last differential move improved the nest. label[1] holds
            // the last pa range chosen: 1 for low, 2 for high, and 0 while none has been chosen.
            label[0] = 0;
            label[1] = 0;

            // Each slot gets its own label array here. Replacements reuse it by reference, so the
            // label follows the slot rather than the NinhoSACS object.
            ninhos[indice] = new NinhoSACS(posicao, fitness, pa, label);
        }
        /// <summary>
        /// Encontra o melhor ninho de cada iteração e o melhor ninho geral
        /// </summary>
        public void memorizarMelhorNinho()
        {
            melhorNinhoAtual = ninhos[0];
            for (int a = 0; a < numeroNinhos; a++)
            {
                if (ninhos[a].fitness < melhorNinhoGlobal.fitness)
                    melhorNinhoGlobal = ninhos[a];
                if (ninhos[a].fitness < melhorNinhoAtual.fitness)
                    melhorNinhoAtual = ninhos[a];
            }
        }
        /// <summary>
        /// Executa as etapas de iteração do Cuckoo Search: RandomWalk dos ninhos, abandono de ninhos
        /// segundo a probabilidade pa de cada ninho, contagem dos sucessos e memorização do melhor ninho
        /// </summary>
        public void iteracaoAlgoritmo(int iteracao)
        {
            // Order matters: randomWalkNinhos writes the labels, calcularSucessos reads them, and
            // the best is refreshed last so the next walk steps relative to it.
            randomWalkNinhos(iteracao);
            abandonarPioresNinhos();

            sucesso1 = calcularSucessos(1);
            sucesso2 = calcularSucessos(2);
            memorizarMelhorNinho();
        }
        public double fatorial(int n)
        {
            return n == 0 ? 1 : n * fatorial(n - 1);
        }
        /// <summary>
        /// No artigo Improved Cuckoo Search Algorithm for Feedforward Neural Network Training (2016), 
        /// o autor utilizou um parametro Beta = 2
        /// </summary>
        public double gama(int n)
        {
            return fatorial(n - 1);
        }
        /// <summary>
        /// Metodo utilizado para gerar uma distribuição levy Flights
        /// </summary>
        public double levyFlights(int beta)
        {
            double inverseBeta = 1.0 / beta;
            double numerador = gama(1 + beta) * Math.Sin(Math.PI * beta / 2);
            double denominador = Math.Pow(gama((1 + beta) / 2) * beta * 2, (beta - 1) / 2.0);
            return Math.Pow(numerador / denominador, inverseBeta);
        }
        /// <summary>
        /// Executa a step equation para cada ninho de forma aleatoria
        /// </summary>
        public void randomWalkNinhos(int iteracao)
        {
            int beta = 2;
            double levyFunction = levyFlights(beta);

            for (int a = 0; a < numeroNinhos; a++)
            {
                double[] u = new double[dimensoes];
                double[] step = new double[dimensoes];
                double[] novaPosicao = new double[dimensoes];

                for (int c = 0; c < dimensoes; c++)
                {
                    double numerador = random.NextDouble() * levyFunction;
                    double denominador = random.NextDouble();
                    u[c] = Math.Pow(numerador / Math.Abs(denominador), 1.0 / beta);
                    step[c] = 0.01 * maxX * u[c] * (ninhos[a].posicao[c] - melhorNinhoGlobal.posicao[c]);
                    novaPosicao[c] = ninhos[a].posicao[c] + step[c] * random.NextDouble();
                    // Reflects the overshoot back inside: with minX -10, a value of -12 becomes
                    // -8.
                    if (novaPosicao[c] < minX)
                        novaPosicao[c] = 2 * minX - novaPosicao[c];
                    else if (novaPosicao[c] > maxX)
                        novaPosicao[c] = 2 * maxX - novaPosicao[c];
                }

                double novoFitness = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);
                // The candidate inherits pa and the same label array, so accepting it preserves
                // the slot's parameter state.
                NinhoSACS novoNinho = new NinhoSACS(novaPosicao, novoFitness, ninhos[a].pa, ninhos[a].label);

                if (novoNinho.fitness < ninhos[a].fitness)
                {
                    ninhos[a] = novoNinho;
                }
            }

            // Second phase, run after every nest has walked: a differential move per nest on the
            // updated population.
            for (int i = 0; i < numeroNinhos; i++)
            {
                // pa is redrawn before the move so that label[1] pairs with the success flag this
                // move sets.
                configuracaoParametro(iteracao, i);

                double[] novaPosicao = new double[dimensoes];
                // Entries 0 to 3 give distinct random nests, possibly including nest i. The first
                // branch reads randPerm[3], so it needs at least four nests.
                int[] randPerm = getRandPerm(numeroNinhos);
                for (int c = 0; c < dimensoes; c++)
                {
                    double xrj1 = ninhos[randPerm[0]].posicao[c];
                    double xrj2 = ninhos[randPerm[1]].posicao[c];
                    double xrj3 = ninhos[randPerm[2]].posicao[c];

                    // The best-guided branch grows more likely with the generation. At iteracao 0
                    // the threshold is 1 and NextDouble never reaches it. At 25 of 100 the
                    // threshold is 0.75, so about 25% of coordinates take that branch.
                    if (random.NextDouble() >= 1- ( (double)iteracao / numeroIteracoes) )
                    {
                        double xrj4 = ninhos[randPerm[3]].posicao[c];
                        novaPosicao[c] = melhorNinhoGlobal.posicao[c] + calcularGaussiana(xrj1 - xrj2 + xrj3 - xrj4);
                    }
                    else
                    {
                        novaPosicao[c] = xrj1 + calcularGaussiana(xrj2 - xrj3);
                    }

                    if (novaPosicao[c] < minX)
                        novaPosicao[c] = 2 * minX - novaPosicao[c];
                    else if (novaPosicao[c] > maxX)
                        novaPosicao[c] = 2 * maxX - novaPosicao[c];
                }
                
                double novoFitness = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);
                NinhoSACS novoNinho = new NinhoSACS(novaPosicao, novoFitness, ninhos[i].pa, ninhos[i].label);

                // After replacement, writing through ninhos[i] still reaches the slot's single
                // shared label array.
                if (novoNinho.fitness < ninhos[i].fitness)
                {
                    ninhos[i] = novoNinho;
                    ninhos[i].label[0] = 1;
                }
                else
                {
                    ninhos[i].label[0] = 0;
                }
            }

        }

        /// <summary>
        /// Scales the difference x by a normal draw with mean 0.5 and sigma 0.1 (Box-Muller), so
        /// the move keeps the sign of x and is about half its size.
        /// </summary>
        public double calcularGaussiana(double x)
        {
            double media = 0.5;
            double std = 0.1;
            // Box-Muller: 1 - NextDouble lies in (0, 1], so Log never receives 0 and the result is
            // a standard normal draw.
            double normal = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble());
            return x * (media + std * normal);
        }
        /// <summary>
        /// Substitui os piores ninhos por soluções aleatorias
        /// </summary>
        public void abandonarPioresNinhos()
        {
            double[][] K = new double[numeroNinhos][];
            double[][] stepsize = new double[numeroNinhos][];

            for (int linha = 0; linha < numeroNinhos; linha++)
            {

                double[] novaPosicao = new double[dimensoes];
                K[linha] = new double[dimensoes];
                stepsize[linha] = new double[dimensoes];

                int[] ninhosEscolhidos1 = getRandPerm(numeroNinhos);
                int[] ninhosEscolhidos2 = getRandPerm(numeroNinhos);

                for (int coluna = 0; coluna < dimensoes; coluna++)
                {
                    // The difference of two random nests is scaled by maxX as well as by a uniform
                    // draw. With maxX 10 and a gap of 0.5, the step is below 5.
                    stepsize[linha][coluna] = maxX * random.NextDouble() * (ninhos[ninhosEscolhidos1[linha]].posicao[coluna] - ninhos[ninhosEscolhidos2[linha]].posicao[coluna]);
                    // Each nest's own pa sets the mask. A pa near 0.85 moves about 15% of
                    // coordinates, and a pa near 0.1 moves about 90%.
                    K[linha][coluna] = random.NextDouble() > ninhos[linha].pa ? 1 : 0;
                    novaPosicao[coluna] = ninhos[linha].posicao[coluna] + stepsize[linha][coluna] * K[linha][coluna];
                    if (novaPosicao[coluna] < minX)
                        novaPosicao[coluna] = 2 * minX - novaPosicao[coluna];
                    else if (novaPosicao[coluna] > maxX)
                        novaPosicao[coluna] = 2 * maxX - novaPosicao[coluna];
                }

                double novoFitness = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);
                NinhoSACS novoNinho = new NinhoSACS(novaPosicao, novoFitness, ninhos[linha].pa, ninhos[linha].label);

                if (novoNinho.fitness < ninhos[linha].fitness)
                    ninhos[linha] = novoNinho;
            }
        }
        /// <summary>
        /// Altera aleatoriamente a posição de cada elemento do vetor
        /// </summary>
        public int[] getRandPerm(int N)
        {
            int[] randPerm = new int[N];
            int auxiliar;
            for (int a = 0; a < N; a++)
                randPerm[a] = a;

            for (int a = 0; a < N; a++)
            {
                int elementoAlterado = random.Next(a, N);
                auxiliar = randPerm[elementoAlterado];
                randPerm[elementoAlterado] = randPerm[a];
                randPerm[a] = auxiliar;
            }

            return randPerm;
        }

        /// <summary>
        /// Método responsável por adaptar o parametro Pa baseado no algoritmo SACS
        /// </summary>
        public void configuracaoParametro(int G, int i)
        {
            // In the first generation there are no success counts yet, so each range is chosen
            // with chance 0.5 × 0.05 = 2.5%. Otherwise pa is kept.
            if (G == 0)
            {
                if (random.NextDouble() < 0.5)
                {
                    if (random.NextDouble() <= 0.05)
                    {
                        ninhos[i].pa = 0.05 + 0.15 * random.NextDouble();
                        ninhos[i].label[1] = 1;
                    }
                }
                else
                {
                    if (random.NextDouble() <= 0.05)
                    {
                        ninhos[i].pa = 0.85 + 0.05 * random.NextDouble();
                        ninhos[i].label[1] = 2;
                    }
                }
            }
            else
            {
                double s0;
                // s0 is the chance of favouring the low range. It lies in [0.7, 1) when low-range
                // moves succeeded more, and in (0.1, 0.4] otherwise, ties included.
                if (sucesso1 > sucesso2)
                    s0 = 0.7 + 0.3 * random.NextDouble();
                else
                    s0 = 0.4 - 0.3 * random.NextDouble();

                // A further coin flip decides whether pa is actually redrawn. With s0 0.8 that
                // gives 40% low, 10% high and 50% unchanged.
                if (random.NextDouble() < s0)
                {
                    if (random.NextDouble() <= 0.5)
                    {
                        ninhos[i].pa = 0.05 + 0.15 * random.NextDouble();
                        ninhos[i].label[1] = 1;
                    }
                }
                else
                {
                    if (random.NextDouble() <= 0.5)
                    {
                        ninhos[i].pa = 0.85 + 0.05 * random.NextDouble();
                        ninhos[i].label[1] = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Counts nests whose last move improved them (label[0] 1) while label[1] equals p. Nests
        /// whose pa was never redrawn have label[1] 0 and count for neither.
        /// </summary>
        private int calcularSucessos(int p)
        {
            int quantidade = 0;
            for (int a = 0; a < numeroNinhos; a++)
            {
                if (ninhos[a].label[1] == p && ninhos[a].label[0] == 1)
                    quantidade++;
            }
            return quantidade;
        }
    }
}
