/*
 * Minimizes funcaoObjetivo with a population of nests whose coordinates stay inside [minX, maxX].
 * The constructor seeds the nests uniformly and records the best one. Each call to
 * iteracaoAlgoritmo then runs one generation in three steps. First every nest takes a random-walk
 * step scaled by its distance from the global best. Then each nest is shifted by the difference of
 * two random nests, masked per coordinate by pa. Finally the best references are refreshed. Every
 * move is greedy: a slot takes a new Ninho only when its fitness is strictly lower.
 */
using System;

namespace SeriesTemporais
{
    public class CuckooSearch
    {
        //Variaveis
        public int numeroNinhos;
        public int numeroIteracoes;
        int dimensoes;
        /// <summary>
        /// A coordinate moves in abandonarPioresNinhos only when a uniform draw exceeds pa, so pa
        /// 0.25 moves about 75% of coordinates.
        /// </summary>
        double pa;
        public double minX, maxX;
        public Ninho[] ninhos;
        /// <summary>
        /// Refers to an element of ninhos. This stays meaningful because slots are replaced by new
        /// Ninho objects and positions are never written in place.
        /// </summary>
        public Ninho melhorNinhoGlobal;
        /// <summary>
        /// Lowest fitness in the current population, while melhorNinhoGlobal keeps the lowest
        /// fitness seen so far.
        /// </summary>
        public Ninho melhorNinhoAtual;
        Random random = new Random();
        FuncaoObjetivo funcaoObjetivo;

        // Construtores
        public CuckooSearch(int numeroNinhos, int dimensoes, int numeroIteracoes, double pa, FuncaoObjetivo funcaoObjetivo)
        {
            this.funcaoObjetivo = funcaoObjetivo;
            this.numeroNinhos = numeroNinhos;
            this.numeroIteracoes = numeroIteracoes;
            this.dimensoes = dimensoes;
            this.pa = pa;
            // The search box comes from the objective: coordinates are drawn inside it and clamped
            // back to it after every move.
            this.minX = funcaoObjetivo.min;
            this.maxX = funcaoObjetivo.max;

            // Called last so that dimensoes, the bounds and the objective are set before the first
            // nests are evaluated.
            criarProblema();
        }

        //Metodos
        public void criarProblema()
        {
            // iniciarNinhos must come first because it seeds melhorNinhoGlobal.
            // memorizarMelhorNinho reads melhorNinhoGlobal.fitness, which would throw on the null
            // default.
            iniciarNinhos();
            memorizarMelhorNinho();
        }
        /// <summary>
        /// Gera N ninhos pela distribuição Uniforme
        /// </summary>
        public void iniciarNinhos()
        {
            ninhos = new Ninho[numeroNinhos];

            for (int a = 0; a < numeroNinhos; a++)
            {
                iniciarNinho(a);
            }

            // Only a starting reference; memorizarMelhorNinho then lowers it to the real minimum.
            melhorNinhoGlobal = ninhos[0];
        }
        /// <summary>
        /// Gera um unico ninho pela distribuição Uniforme
        /// </summary>
        /// <param name="indice"></param>
        public void iniciarNinho(int indice)
        {
            double[] posicao = new double[dimensoes];

            for (int a = 0; a < dimensoes; a++)
                posicao[a] = (maxX - minX) * random.NextDouble() + minX;

            double fitness = funcaoObjetivo.calcularValorFuncaoObjetivo(posicao);

            ninhos[indice] = new Ninho(posicao, fitness);
        }
        /// <summary>
        /// Encontra o melhor ninho de cada iteração e o melhor ninho geral
        /// </summary>
        public void memorizarMelhorNinho()
        {
            melhorNinhoAtual = ninhos[0];
            // Strict < keeps the earliest of equally fit nests, so the global best's fitness can
            // only decrease.
            for (int a = 0; a < numeroNinhos; a++)
            {
                if (ninhos[a].fitness < melhorNinhoGlobal.fitness)
                    melhorNinhoGlobal = ninhos[a];
                if (ninhos[a].fitness < melhorNinhoAtual.fitness)
                    melhorNinhoAtual = ninhos[a];
            }
        }
        /// <summary>
        /// Executa as etapas de iteração do Cuckoo Search: RandomWalk dos ninhos,
        /// abandono de ninhos segundo a probabilidade pa e memorização do melhor ninho
        /// </summary>
        public void iteracaoAlgoritmo()
        {
            randomWalkNinhos();
            abandonarPioresNinhos();
            memorizarMelhorNinho();
        }
        public double fatorial(int n)
        {
            // Recursive n!, expects n >= 0; returning double keeps large results representable
            // with rounding.
            return n == 0 ? 1 : n * fatorial(n - 1);
        }
        /// <summary>
        /// No artigo Improved Cuckoo Search Algorithm for Feedforward Neural Network Training (2016), 
        /// o autor utilizou um parametro Beta = 2
        /// </summary>
        public double gama(int n)
        {
            // Gamma on integers: gama(n) = (n-1)!, so gama(3) = 2 and gama(1) = 1.
            return fatorial(n - 1);
        }
        /// <summary>
        /// Metodo utilizado para gerar uma distribuição levy Flights
        /// </summary>
        public double levyFlights(int beta)
        {
            double inverseBeta = 1.0 / beta;
            double numerador = gama(1 + beta) * Math.Sin(Math.PI * beta / 2);
            // (1 + beta) / 2 is integer division, so beta 2 gives gama(1) = 1, while the exponent
            // (beta - 1) / 2.0 stays 0.5.
            double denominador = Math.Pow(gama((1 + beta) / 2) * beta * 2, (beta - 1) / 2.0);
            return Math.Pow(numerador / denominador, inverseBeta);
        }
        /// <summary>
        /// Executa a step equation para cada ninho de forma aleatoria
        /// </summary>
        public void randomWalkNinhos()
        {
            int beta = 2;
            // Computed once per call and shared by all nests and coordinates; only the uniform
            // draws below vary.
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
                    // The step is proportional to the nest's offset from the global best, so the
                    // best nest itself gets a zero step. The factor 0.01 * maxX sets the scale.
                    step[c] = 0.01 * maxX * u[c] * ( ninhos[a].posicao[c] - melhorNinhoGlobal.posicao[c] );
                    novaPosicao[c] = ninhos[a].posicao[c] + step[c] * random.NextDouble();
                    if (novaPosicao[c] < minX)
                        novaPosicao[c] = minX;
                    else if (novaPosicao[c] > maxX)
                        novaPosicao[c] = maxX;
                }

                double novoFitness = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);
                Ninho novoNinho = new Ninho(novaPosicao, novoFitness);

                // Ties and worse candidates leave the slot unchanged, although the objective was
                // still evaluated.
                if (novoNinho.fitness < ninhos[a].fitness)
                {
                    ninhos[a] = novoNinho;
                }
            }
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

                // Two fresh permutations per nest; their entries at index linha act as two random
                // nest indices, which may coincide and then give a zero step.
                int[] ninhosEscolhidos1 = getRandPerm(numeroNinhos);
                int[] ninhosEscolhidos2 = getRandPerm(numeroNinhos);

                for (int coluna = 0; coluna < dimensoes; coluna++)
                {
                    stepsize[linha][coluna] = random.NextDouble() * (ninhos[ninhosEscolhidos1[linha]].posicao[coluna] - ninhos[ninhosEscolhidos2[linha]].posicao[coluna]);
                    K[linha][coluna] = random.NextDouble() > pa ? 1 : 0;
                    // K masks the step per coordinate, so a masked coordinate keeps its current
                    // value.
                    novaPosicao[coluna] = ninhos[linha].posicao[coluna] + stepsize[linha][coluna] * K[linha][coluna];
                    if (novaPosicao[coluna] < minX)
                        novaPosicao[coluna] = minX;
                    else if (novaPosicao[coluna] > maxX)
                        novaPosicao[coluna] = maxX;
                }

                double novoFitness = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);
                Ninho novoNinho = new Ninho(novaPosicao, novoFitness);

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

            // Fisher-Yates shuffle: Next(a, N) excludes N, so position a swaps with a random
            // position from a to N-1, and every ordering is equally likely. N 0 returns an empty
            // array.
            for (int a = 0; a < N; a++)
            {
                int elementoAlterado = random.Next(a, N);
                auxiliar = randPerm[elementoAlterado];
                randPerm[elementoAlterado] = randPerm[a];
                randPerm[a] = auxiliar;
            }

            return randPerm;
        }
    }
}
