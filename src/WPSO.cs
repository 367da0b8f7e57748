/*
 * Particle swarm minimizer of funcaoObjetivo. The constructor scatters particles uniformly over
 * [minX, maxX] with velocities in [minV, maxV] and records the lowest initial cost. Each
 * iteracaoEnxame(w) call updates every particle's velocity from inertia w, its own best and the
 * swarm best. It then moves the particle, clamps velocity and position to their bounds, and
 * updates personal and global bests on strictly lower cost. melhorPosicao is filled by copying, so
 * later moves do not alter it.
 */
using System;

namespace SeriesTemporais
{
    public class WPSO
    {
        //Variaveis
        public int numeroParticulas;
        public int numeroIteracoes;
        int dimensoes;
        double w;
        double c1;
        double c2;
        /// <summary>
        /// Redrawn for every particle and dimension; they hold values only between the draw and the
        /// velocity update.
        /// </summary>
        double r1;
        double r2;
        public double minX, maxX;
        double minV, maxV;
        public Particula[] particulas;
        public double[] melhorPosicao;
        public double melhorCusto;
        FuncaoObjetivo funcaoObjetivo;
        Random random = new Random();

        //Construtores
        public WPSO(int numeroParticulas, int dimensoes, int numeroIteracoes, double c1, double c2, FuncaoObjetivo funcaoObjetivo)
        {
            this.funcaoObjetivo = funcaoObjetivo;
            this.numeroParticulas = numeroParticulas;
            this.numeroIteracoes = numeroIteracoes;
            this.dimensoes = dimensoes;
            this.c1 = c1;
            this.c2 = c2;
            this.minX = funcaoObjetivo.min;
            this.maxX = funcaoObjetivo.max;
            // The velocity bounds are symmetric, half the width of the search range. Example: minX
            // -25 and maxX 25 give velocities in [-25, 25].
            this.minV = -1 * (maxX - minX) / 2;
            this.maxV = (maxX - minX) / 2;

            criarProblema();
        }




        //Métodos
        public void criarProblema()
        {
            particulas = new Particula[numeroParticulas];
            melhorPosicao = new double[dimensoes];
            // Starting at MaxValue lets the first particle's cost become the best.
            melhorCusto = double.MaxValue;

            for (int a = 0; a < particulas.Length; a++)
            {
                double[] posicao = new double[dimensoes];
                double[] velocidade = new double[dimensoes];

                for (int b = 0; b < posicao.Length; b++)
                {
                    posicao[b] = (maxX - minX) * random.NextDouble() + minX;
                }
                double custoAtual = funcaoObjetivo.calcularValorFuncaoObjetivo(posicao);


                for (int b = 0; b < velocidade.Length; b++)
                {
                    velocidade[b] = (maxV - minV) * random.NextDouble() + minV;
                }

                this.particulas[a] = new Particula(posicao, custoAtual, velocidade, posicao, custoAtual);

                if (particulas[a].custoAtual < melhorCusto)
                {
                    particulas[a].posicao.CopyTo(melhorPosicao, 0);
                    melhorCusto = particulas[a].custoAtual;
                }
            }
        }
        /// <summary>
        /// Realiza a iteração do controle de velocidade segundo o PSO
        /// </summary>		
        public void iteracaoEnxame(double w)
        {
            this.w = w;

            for (int indParticula = 0; indParticula < particulas.Length; indParticula++)
            {
                double[] novaVelocidade = new double[particulas[indParticula].velocidade.Length];
                double[] novaPosicao = new double[particulas[indParticula].posicao.Length];
                double novoCusto;

                for (int a = 0; a < particulas[indParticula].velocidade.Length; a++)
                {
                    r1 = random.NextDouble();
                    r2 = random.NextDouble();

                    // Uses the position from before this move: c1 pulls toward the particle's own
                    // best, c2 toward the swarm best.
                    novaVelocidade[a] = this.w * particulas[indParticula].velocidade[a] +
                                        c1 * r1 * (particulas[indParticula].melhorPosicao[a] - particulas[indParticula].posicao[a]) +
                                        c2 * r2 * (melhorPosicao[a] - particulas[indParticula].posicao[a]);

                    // Clamped per dimension: with minX -25 and maxX 25, a raw velocity of 40
                    // becomes 25.
                    if (novaVelocidade[a] < minV)
                        novaVelocidade[a] = minV;
                    else if (novaVelocidade[a] > maxV)
                        novaVelocidade[a] = maxV;
                }
                novaVelocidade.CopyTo(particulas[indParticula].velocidade, 0);

                for (int a = 0; a < particulas[indParticula].posicao.Length; a++)
                {
                    // The stored velocity is kept even when the position is clamped at a bound.
                    novaPosicao[a] = particulas[indParticula].posicao[a] + novaVelocidade[a];
                    if (novaPosicao[a] < minX)
                        novaPosicao[a] = minX;
                    else if (novaPosicao[a] > maxX)
                        novaPosicao[a] = maxX;
                }
                novaPosicao.CopyTo(particulas[indParticula].posicao, 0);
                novoCusto = funcaoObjetivo.calcularValorFuncaoObjetivo(novaPosicao);

                // custoAtual always reflects the latest move, even when it is worse.
                particulas[indParticula].custoAtual = novoCusto;
                // Atualiza a melhor posição da partícula
                if (novoCusto < particulas[indParticula].melhorCusto)
                {
                    novaPosicao.CopyTo(particulas[indParticula].melhorPosicao, 0);
                    particulas[indParticula].melhorCusto = novoCusto;

                    // Atualiza a melhor posição global caso seja melhor
                    if (novoCusto < melhorCusto)
                    {
                        // Reached only inside the personal-best branch. While the swarm best is no
                        // higher than each personal best, a cost beating the swarm best also beats
                        // the personal best, so no improvement is missed.
                        novaPosicao.CopyTo(melhorPosicao, 0);
                        melhorCusto = novoCusto;
                    }
                }
            }
        }
    }
}
