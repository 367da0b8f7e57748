using System;
using System.Collections.Generic;
using System.Linq;

namespace SeriesTemporais
{
    /// <summary>
    /// Ant colony optimizer over a continuous space. It keeps an archive of the numeroSolucoes
    /// lowest-cost positions. Each ant starts from an archive member picked by a pheromone roulette
    /// and takes a random step from it.
    /// </summary>
    public class ACO
    {
        #region Propriedades
        private Random random = new Random();
        private int numeroFormigas; //numero de formigas
        private int numeroSolucoes; //numero de solucoes guardadas
        public int numeroIteracoes; //numero de iteracoes
        public int numeroDimensoes; // numero de dimensoes do problema

        //Limites de variaçao de X
        public double minX;
        public double maxX;

        public Formiga[] solucoes;
        public Formiga[] formigas;

        private double alfa;

        public double[] melhorPosicao;
        public double melhorCusto;

        public FuncaoObjetivo funcaoObjetivo;

        #endregion

        #region Construtores
        public ACO(int numeroSolucoes, int numeroFormigas, int numeroDimensoes, int numeroIteracoes, FuncaoObjetivo funcaoObjetivo)
        {
            this.funcaoObjetivo = funcaoObjetivo;
            this.numeroSolucoes = numeroSolucoes;
            this.numeroFormigas = numeroFormigas;
            this.numeroIteracoes = numeroIteracoes;
            this.numeroDimensoes = numeroDimensoes;
            this.minX = this.funcaoObjetivo.min;
            this.maxX = this.funcaoObjetivo.max;

            //Inicializar o problema
            criarProblema();
        }
        #endregion

        #region Metodos
        //Metodo responsavel por criar as solucoes iniciais do problema
        public void criarProblema()
        {
            //Inicializa as solucoes
            iniciarSolucoes();

            //Inicializa as formigas
            iniciarFormigas();

            //Memoriza a melhor solucao
            memorizarMelhorSolucao();

            //Atualiza o feromonio
            atualizarFeromonio();
        }

        //Metodo que inicializa todas as solucoes
        public void iniciarSolucoes()
        {
            solucoes = new Formiga[numeroSolucoes];

            //Criar as solucoes de uma em uma
            for (int i = 0; i < numeroSolucoes; i++)
            {
                iniciarSolucao(i);
            }

            // This seeds the global best from the first archive entry. memorizarMelhorSolucao
            // later replaces it only when it finds a strictly lower fitness.
            melhorPosicao = solucoes[0].posicao;
            melhorCusto = solucoes[0].fitness;
        }

        //Metodo que inicializa uma solucao
        public void iniciarSolucao(int indice)
        {
            //Gerar valores randomicos para a solucao
            double[] posicao = new double[numeroDimensoes];

            for (int j = 0; j < numeroDimensoes; j++)
            {
                posicao[j] = ((this.maxX - this.minX) * random.NextDouble()) + this.minX;
            }

            //Calcular o fitness da solucao
            double resultado = funcaoObjetivo.calcularValorFuncaoObjetivo(posicao);

            solucoes[indice] = new Formiga(posicao, resultado);
        }

        //Metodo que inicializa todas as formigas
        public void iniciarFormigas()
        {
            formigas = new Formiga[numeroFormigas];

            //Criar as formigas de uma em uma
            for (int i = 0; i < numeroFormigas; i++)
            {
                iniciarFormiga(i);
            }
        }

        //Metodo que inicializa uma formiga
        public void iniciarFormiga(int indice)
        {
            //Gerar valores randomicos para a formiga
            double[] randomX = new double[numeroDimensoes];

            for (int dim = 0; dim < numeroDimensoes; dim++)
            {
                randomX[dim] = ((this.maxX - this.minX) * random.NextDouble()) + this.minX;
            }

            //Calcular o fitness da formiga
            double resultado = funcaoObjetivo.calcularValorFuncaoObjetivo(randomX);

            formigas[indice] = new Formiga(randomX, resultado);
        }

        //Metodo para trocar a melhor solucao durante a hibridizacao
        public void trocarMelhorSolucaoHAP(double[] melhorPosicao, double melhorCusto)
        {
            // Replaces the ant set with a single ant at the given position. The merge that follows
            // lets that position enter the archive only if it beats the worst archived cost.
            // Formiga copies the array, so the caller's array is not shared.
            formigas = new Formiga[1];
            formigas[0] = new Formiga(melhorPosicao, melhorCusto);
            memorizarMelhorSolucao();
            atualizarFeromonio();
        }

        //Metodo para memorizar as melhores solucoes
        public void memorizarMelhorSolucao()
        {
            //Compilar todas as solucoes atuais com as ultimas formigas
            IEnumerable<Formiga> solucoesTotal = solucoes.ToList().Concat(formigas.ToList());

            //Buscar as solucoes ordenada por custo
            solucoesTotal = solucoesTotal.OrderBy(f => f.fitness).Take(this.numeroSolucoes).ToList();

            //Atribuir os melhores valores para as melhores posicoes globais
            for (int i = 0; i < this.numeroSolucoes; i++)
            {
                // After the sort, the archive is in ascending cost order, so solucoes[0] always
                // holds the lowest cost. The merged list always has numeroSolucoes plus the ant
                // count entries, so Take yields enough items.
                this.solucoes[i] = solucoesTotal.ElementAt(i);
                if (this.solucoes[i].fitness < this.melhorCusto)
                {
                    this.melhorPosicao = this.solucoes[i].posicao;
                    this.melhorCusto = this.solucoes[i].fitness;
                }
            }
        }
        #endregion

        #region Logica do ACO
        //Metodo principal para atualizar as solucoes
        public void iteracaoColonia(double alfa)
        {
            // alfa is the half-width of each random step, which falls in [-alfa, alfa) per
            // dimension.
            this.alfa = alfa;

            //Atualizar as posicoes das formigas
            atualizarFormigas();

            //Memoriza a melhor solucao
            memorizarMelhorSolucao();

            //Atualiza o feromonio
            atualizarFeromonio();
        }

        //Metodo que atualiza as formigas
        public void atualizarFormigas()
        {
            this.formigas = new Formiga[numeroFormigas];

            //Atualizar as posicoes das formigas
            for (int i = 0; i < formigas.Length; i++)
            {
                //Escolher uma solucao das guardadas
                int indiceSolucao = calcularIndiceSolucao();
                // A new ant varies every dimension of the chosen solution, not just one.
                var solucaoEscolhida = solucoes[indiceSolucao];

                //Calcular se o sentido de variacao da solucao Escolhida e positiva ou negativa
                bool sentidoVariacao = calcularDirecaoVariacao(solucaoEscolhida.posicao, solucaoEscolhida.fitness);

                double[] novaX = new double[numeroDimensoes];

                for (int j = 0; j < numeroDimensoes; j++)
                {
                    // Example: alfa 2 and NextDouble 0.75 give 2 * 0.25 * 2 = 1.0.
                    double valorABW = alfa * (random.NextDouble() - 0.5) * 2;

                    //Gerar uma variacao na posicao com base na solucao escolhida
                    if (sentidoVariacao)
                    {
                        novaX[j] = solucaoEscolhida.posicao[j] - valorABW;
                    }
                    else
                    {
                        novaX[j] = solucaoEscolhida.posicao[j] + valorABW;
                    }

                    //Limitando a posicao da formiga no espaço de busca
                    if (novaX[j] < this.minX)
                    {
                        novaX[j] = this.minX;
                    }
                    else if (novaX[j] > this.maxX)
                    {
                        novaX[j] = this.maxX;
                    }
                }

                //Calcular custo 
                double resultado = funcaoObjetivo.calcularValorFuncaoObjetivo(novaX);

                this.formigas[i] = new Formiga(novaX, resultado);
            }
        }

        //Metodo para calcular a direcao da variacao
        //False para valor positivo e true para valor negativo
        public bool calcularDirecaoVariacao(double[] posicao, double custo)
        {
            // Probes the cost at the position scaled by 1.01. A true result means scaling up
            // raised the cost, and the step is then subtracted instead of added.
            double[] novaPosicao = new double[numeroDimensoes];

            for (int i = 0; i < numeroDimensoes; i++)
            {
                novaPosicao[i] = posicao[i] * 1.01;
            }

            double custoTeste = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);

            if (custoTeste > custo)
            {
                return true;
            }
            return false;
        }

        //Metodo para atualizar o feromonio
        public void atualizarFeromonio()
        {
            // Each weight is a Gaussian of the cost gap to the best, with width K. Example: a gap
            // of 0.1 gives exp(-0.01 / 0.01) = exp(-1), about 0.37. A gap of 0.3 gives about
            // exp(-9), close to zero.
            double K = 0.005;
            double somatorio = 0;
            for (int i = 0; i < numeroSolucoes; i++)
            {
                double distEuclidiana = solucoes[i].fitness - melhorCusto;
                solucoes[i].feromonio = Math.Exp((-1 * Math.Pow(distEuclidiana, 2)) / (2 * K));
                somatorio += solucoes[i].feromonio;
            }

            //Normalizar o Feromonio
            for (int i = 0; i < numeroSolucoes; i++)
            {
                // Normalizing makes the weights sum to 1, up to rounding. The roulette draws within
                // the sum its cumulative array ends at.
                solucoes[i].feromonio = solucoes[i].feromonio / somatorio;
            }
        }

        //Metodo para escolher uma solucao na roleta
        public int calcularIndiceSolucao()
        {
            // The cumulative array has a leading zero. Example: weights 0.5, 0.3, 0.2 give 0, 0.5,
            // 0.8, 1.0, and a draw of 0.6 picks index 1.
            double[] indicesAcumulativos = new double[numeroSolucoes + 1];
            for (int i = 0; i < indicesAcumulativos.Length - 1; i++)
            {
                indicesAcumulativos[i + 1] = indicesAcumulativos[i] + solucoes[i].feromonio;
            }

            //Escolhe o passeio das formigas
            double escolha = random.NextDouble() * indicesAcumulativos[numeroSolucoes];

            //Escolher a proxima solucao
            for (int i = 0; i < indicesAcumulativos.Length - 1; i++)
            {
                if (escolha >= indicesAcumulativos[i] && escolha < indicesAcumulativos[i + 1])
                {
                    return i;
                }
            }
            return -1; //No caso de erro
        }
        #endregion
    }

    /// <summary>
    /// The constructor copies posicao, so later changes to the source array do not reach the ant.
    /// </summary>
    public class Formiga
    {
        public double[] posicao;
        public double fitness;
        public double feromonio;

        public Formiga(double[] posicao, double fitness)
        {
            this.posicao = new double[posicao.Length];
            posicao.CopyTo(this.posicao, 0);
            this.fitness = fitness;
        }

    }
}
