using System;
using Xunit;

namespace SeriesTemporais.Tests
{
    public class OtimizadoresTests
    {
        // Como em Projeto: arquivo 1, dimensão 4 e 30 soluções
        static readonly LeituraPlanilha leitura = new LeituraPlanilha(Planilha.Arquivo1, 1);
        static readonly FuncaoObjetivo funcaoObjetivo = new FuncaoObjetivo(leitura);
        // Um domínio todo em [-25, 0]: a velocidade dos enxames ainda vai até a metade da largura
        static readonly FuncaoObjetivo dominioNegativo = new FuncaoObjetivo(leitura) { min = -25, max = 0 };

        // O sorteio não tem semente: vale para qualquer sorteio que o melhor custo nunca suba e
        // que, após 30 iterações, fique abaixo do melhor inicial
        static void Verificar(Func<double> melhorCusto, Action<int> iteracao)
        {
            double inicial = melhorCusto();
            double anterior = inicial;
            for (int j = 0; j < 30; j++)
            {
                iteracao(j);
                Assert.True(melhorCusto() <= anterior);
                anterior = melhorCusto();
            }
            Assert.True(anterior < inicial);
        }

        [Fact]
        public void OsCincoAlgoritmosDeProjetoReduzemOCusto()
        {
            SACS sacs = new SACS(30, 4, 30, funcaoObjetivo);
            Verificar(() => sacs.melhorNinhoGlobal.fitness, sacs.iteracaoAlgoritmo);
            // O passo diferencial é a diferença vezes um sorteio normal de média 0,5
            Assert.Equal(0, sacs.calcularGaussiana(0));
            Assert.InRange(sacs.calcularGaussiana(10), 1e-9, 10);
            // Com beta = 2, sen(pi * beta / 2) = 0: o sigma de Lévy é nulo, a menos do arredondamento
            Assert.Equal(0, sacs.levyFlights(2), 6);

            CuckooSearch cs = new CuckooSearch(30, 4, 30, 0.25, funcaoObjetivo);
            Verificar(() => cs.melhorNinhoGlobal.fitness, j => cs.iteracaoAlgoritmo());
            Assert.Equal(0, cs.levyFlights(2), 6);

            ACO aco = new ACO(10, 30, 4, 30, funcaoObjetivo);
            Verificar(() => aco.melhorCusto, j => aco.iteracaoColonia(1.0));

            WPSO pso = new WPSO(30, 4, 30, 2.0, 2.0, funcaoObjetivo);
            Verificar(() => pso.melhorCusto, j => pso.iteracaoEnxame(1.2 - j / 30.0));
            WPSO psoNegativo = new WPSO(30, 4, 30, 2.0, 2.0, dominioNegativo);
            Verificar(() => psoNegativo.melhorCusto, j => psoNegativo.iteracaoEnxame(1.2 - j / 30.0));
        }

        [Fact]
        public void HAPPassaAMelhorSolucaoDoPSOParaOACO()
        {
            ACO aco = new ACO(10, 30, 4, 30, funcaoObjetivo);
            WPSO pso = new WPSO(30, 4, 30, 2.0, 2.0, funcaoObjetivo);
            double[] melhorPSO = { 0.5, 0.1, 0.01, 0.05 };
            pso.melhorCusto = funcaoObjetivo.calcularValorFuncaoObjetivo(melhorPSO);
            melhorPSO.CopyTo(pso.melhorPosicao, 0);
            Assert.True(pso.melhorCusto < aco.melhorCusto);

            aco.trocarMelhorSolucaoHAP(pso.melhorPosicao, pso.melhorCusto);

            Assert.Equal(pso.melhorCusto, aco.melhorCusto);
            Assert.Equal(melhorPSO, aco.melhorPosicao);
            Assert.Equal(pso.melhorCusto, aco.solucoes[0].fitness);
            aco.iteracaoColonia(1.0);
            Assert.True(aco.melhorCusto <= pso.melhorCusto);
        }

        [Fact]
        public void ABCReduzOCusto()
        {
            ABC abc = new ABC(30, 4, 30, funcaoObjetivo);
            Verificar(() => abc.melhorFonteComidaGlobal.valorFuncaoObjetivo, j => abc.iteracaoColonia());
        }

        [Fact]
        public void PSOReduzOCusto()
        {
            PSO pso = new PSO(30, 4, 30, 0.7, 2.0, 2.0, funcaoObjetivo);
            Verificar(() => pso.melhorCusto, j => pso.iteracaoEnxame());
            PSO psoNegativo = new PSO(30, 4, 30, 0.7, 2.0, 2.0, dominioNegativo);
            Verificar(() => psoNegativo.melhorCusto, j => psoNegativo.iteracaoEnxame());
        }
    }
}
