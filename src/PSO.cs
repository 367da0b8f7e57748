using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace SeriesTemporais
{
    /// <summary>
    /// Particle swarm optimizer. Velocity is clamped to [minV, maxV] and position to [minX, maxX].
    /// Each particle keeps its personal best, and the swarm keeps the global best.
    /// </summary>
    public class PSO
    {
        #region Atributos
        private Random random = new Random();

        //Numero de dimensoes do problema
        private int dimensoes;

        //Numeros de particulas em cada iteração
        public int numeroParticulas;

        //Numeros de iteração
        public int numeroIteracoes;

        //Fatores
        private double w;   //Contribuição da antiga velocidade na nova velocidade
        private double c1;  //Contribuição da memoria individual da particula
        private double c2;  //Contribuição da memoria de posição da colonia

        private double r1;  //Numero randomico 1 gerado a cada iteração
        private double r2;  //Numero randomico 2 gerado a cada iteração

        //Limites de variaçao de X
        public double minX;
        public double maxX;

        //Limites de variaçao de V
        private double minV;
        private double maxV;

        //Particulas
        public Particula[] particulas;

        //Memoria global da melhor posição
        public double[] melhorPosicao;
        public double melhorCusto;

        //Função prog Matemática
        private FuncaoObjetivo funcaoObjetivo;
        #endregion

        #region Contrutores
        public PSO(int numeroParticulas, int dimensoes, int numeroIteracoes, double w, double c1, double c2, FuncaoObjetivo funcaoObjetivo)
        {
            //Ajusta os canos dos limites de variaçao de X e V com base na função objetivo passada
            this.funcaoObjetivo = funcaoObjetivo;

            this.numeroParticulas = numeroParticulas;
            this.numeroIteracoes = numeroIteracoes;
            this.dimensoes = dimensoes;
            this.w = w;
            this.c1 = c1;
            this.c2 = c2;

            this.minX = this.funcaoObjetivo.min;
            this.maxX = this.funcaoObjetivo.max;
            // The velocity bounds are symmetric, half the width of the search range. Example: minX
            // -25 and maxX 25 give velocities in [-25, 25].
            this.minV = -1 * (maxX - minX) / 2;
            this.maxV = (maxX - minX) / 2;

            criarProblema();
        }

        #endregion

        #region Logica
        //Metodo principal para criar as particulas da classe passada
        public void criarProblema()
        {
            this.particulas = new Particula[numeroParticulas];
            this.melhorPosicao = new double[dimensoes];
            // Starting from MaxValue guarantees that the first particle sets the global best.
            this.melhorCusto = double.MaxValue;

            //Criar todas as particulas e calcular o seu custo na posição atual
            for (int i = 0; i < particulas.Length; i++)
            {
                //Gerar a posição inicial da particula aleatoriamente com base nos limites de X
                double[] posicao = new double[dimensoes];

                for (int j = 0; j < posicao.Length; j++)
                {
                    posicao[j] = ((this.maxX - this.minX) * random.NextDouble()) + this.minX;
                }

                //Calcula o valor da posição atual
                double custoAtual = funcaoObjetivo.calcularValorFuncaoObjetivo(posicao);

                //Gerar a velocidade inicial da particula aleatoriamente com base nos limites de V
                double[] velocidade = new double[dimensoes];
                for (int j = 0; j < velocidade.Length; j++)
                {
                    velocidade[j] = ((this.maxV - this.minV) * random.NextDouble()) + this.minV;
                }

                //Cria as particulas com base nos parametros iniciais gerados
                particulas[i] = new Particula(posicao, custoAtual, velocidade, posicao, custoAtual);

                //Memoriza a melhor posição encontrada até o momento
                if (particulas[i].custoAtual < melhorCusto)
                {
                    particulas[i].posicao.CopyTo(melhorPosicao, 0);
                    melhorCusto = particulas[i].custoAtual;
                }
            }
        }

        //Metodo principal para atualizar os valores das particulas
        public void iteracaoEnxame()
        {
            //Percorre todas as particulas atualizando a sua posição e velocidade
            for (int i = 0; i < this.particulas.Length; i++)
            {
                Particula particula = particulas[i];

                double[] novaVelocidade = new double[particula.velocidade.Length];
                double[] novaPosicao = new double[particula.posicao.Length];

                //Calculando as novas velocidades das particulas
                for (int j = 0; j < particula.velocidade.Length; j++)
                {
                    //Eescolhe um numero entre 0 e 1 (para gerar casualidade)
                    r1 = random.NextDouble();
                    r2 = random.NextDouble();

                    //Calcula a nova velocidade da particula de acordo com:
                    //Velocidade anterior*Peso1 + Coeficiente1*AleatoridadeCusto*(Melhor posição Local - Posição Atual) + Coeficiente2*AleatoridadeCusto*(Melhor posição Global - Posição Atual)
                    novaVelocidade[j] = (w * particula.velocidade[j]) + (c1 * r1 * (particula.melhorPosicao[j] - particula.posicao[j])) + (c2 * r2 * (this.melhorPosicao[j] - particula.posicao[j]));

                    //Confere os limites de velocidade
                    if (novaVelocidade[j] < this.minV)
                    {
                        novaVelocidade[j] = minV;
                    }
                    else if (novaVelocidade[j] > this.maxV)
                    {
                        novaVelocidade[j] = maxV;
                    }
                }

                //Calcula a nova posição da particula de acordo com:
                //Nova posição = Posição anterior + Nova velocidade
                novaVelocidade.CopyTo(particula.velocidade, 0);

                //Calculando as novas posições das particulas
                for (int j = 0; j < particula.posicao.Length; j++)
                {
                    novaPosicao[j] = particula.posicao[j] + novaVelocidade[j];

                    //Verifica os limites de X para continuar na busca do escopo
                    if (novaPosicao[j] < this.minX)
                    {
                        novaPosicao[j] = this.minX;
                    }
                    else if (novaPosicao[j] > this.maxX)
                    {
                        novaPosicao[j] = this.maxX;
                    }
                }

                //Calcula custo da nova posição
                novaPosicao.CopyTo(particula.posicao, 0);
                // The position is written back before evaluation, so particula.posicao always
                // matches custoAtual.
                double custoAtual = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);

                //Atualiza o custo da particula
                particula.custoAtual = custoAtual;

                //Verifica se a particula encontrou a meljor solução local
                if (custoAtual < particula.melhorCusto)
                {
                    novaPosicao.CopyTo(particula.melhorPosicao, 0);
                    particula.melhorCusto = custoAtual;


                    //Verifica se a particula encontrou a melhor solução global
                    if (custoAtual < this.melhorCusto)
                    {
                        novaPosicao.CopyTo(this.melhorPosicao, 0);
                        this.melhorCusto = custoAtual;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// The constructor copies every array, so particles never share storage with their inputs.
    /// </summary>
    public class Particula
    {
        //Velocidade da particula
        public double[] velocidade;
        //Posição atual da particula
        public double[] posicao;
        //Custo da posição atual da particula
        public double custoAtual;

        //Melhor posição da particula Local
        public double[] melhorPosicao;
        //Melhor custo da particula Local
        public double melhorCusto;

        //Construtor inicial da particula
        public Particula(double[] posicao, double custoAtual, double[] velocidade, double[] melhorPosicao, double melhorCusto)
        {
            this.posicao = new double[posicao.Length];
            this.velocidade = new double[velocidade.Length];
            this.melhorPosicao = new double[melhorPosicao.Length];

            this.custoAtual = custoAtual;
            this.melhorCusto = melhorCusto;

            posicao.CopyTo(this.posicao, 0);
            velocidade.CopyTo(this.velocidade, 0);
            melhorPosicao.CopyTo(this.melhorPosicao, 0);
        }
    }
}
