/*
 * Checks FuncaoObjetivo against rows whose forecasts and errors are worked out by hand; each test
 * fills a LeituraPlanilha's training and test lists directly and builds the objective on it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Xunit;

namespace SeriesTemporais.Tests
{
    public class FuncaoObjetivoTests
    {
        // Uma leitura sem planilha deixa as listas vazias; as linhas são então dadas à mão
        static FuncaoObjetivo Objetivo(int arquivoDados, List<double>[] treinamento, List<double>[] teste)
        {
            // A fresh GUID file name in the temp folder names no existing file, so nothing is read
            // from disk.
            LeituraPlanilha lp = new LeituraPlanilha(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx"), arquivoDados);
            lp.valoresTreinamentoSerieTemporal.AddRange(treinamento);
            lp.valoresTesteSerieTemporal.AddRange(teste);
            return new FuncaoObjetivo(lp);
        }

        [Fact]
        public void ErrosDoPolinomioNasLinhasDeTreinamentoETeste()
        {
            // Posição (1, 1, 0, 0): previsto = 1 + vento, logo 2, 3, 4, 5 contra 3, 2, 5, 4
            List<double>[] linhas = { new List<double> { 1, 3 }, new List<double> { 2, 2 }, new List<double> { 3, 5 }, new List<double> { 4, 4 } };
            FuncaoObjetivo funcaoObjetivo = Objetivo(1, linhas, linhas);
            double[] posicao = { 1, 1, 0, 0 };

            // Each of the four training rows misses by exactly 1, so the sum of absolute errors is
            // 4.
            Assert.Equal(4, funcaoObjetivo.calcularValorFuncaoObjetivo(posicao), 9);

            double[] erro = funcaoObjetivo.calcularErro(posicao);
            Assert.Equal(new double[] { 2, 3, 4, 5 }, funcaoObjetivo.valoresPrevistos);
            Assert.Equal(1, erro[0], 9);                                    // MSE
            Assert.Equal(1, erro[1], 9);                                    // MAE
            Assert.Equal((100.0 / 3 + 50 + 20 + 25) / 4, erro[2], 9);       // MAPE
            Assert.Equal(1 - 4.0 / 5, erro[3], 9);                          // R2
            Assert.Equal(25, erro[4], 9);                                   // POCID
            Assert.Equal(3.0 / 11, erro[5], 9);                             // UTHEIL: passos reais 1, 3, 1
            Assert.Equal(4.0 / 5 / 4, erro[6], 9);                          // ARV: todas as 4 linhas
        }

        [Fact]
        public void Arquivo2SomaOsTermosDaTemperatura()
        {
            // Posição (1, 1, 0, 0, 1, 0.5): previsto = 1 + vento + temperatura + 0,5 * temperatura^2
            FuncaoObjetivo funcaoObjetivo = Objetivo(2, new[] { new List<double> { 2, 2, 10 }, new List<double> { 1, 4, 10 } }, new List<double>[0]);

            // The rows give 1 + 2 + 2 + 0.5·2² = 7 and 1 + 1 + 4 + 0.5·4² = 14 against a real 10,
            // so the objective is their absolute-error sum; the empty test list does not enter it.
            Assert.Equal(Math.Abs(7 - 10) + Math.Abs(14 - 10), funcaoObjetivo.calcularValorFuncaoObjetivo(new double[] { 1, 1, 0, 0, 1, 0.5 }), 9);
        }
    }
}
