/*
 * Checks how LeituraPlanilha splits a sheet written by Planilha into training and test rows for
 * both file kinds, and what it does when the file is missing.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SeriesTemporais.Tests
{
    public class LeituraPlanilhaTests
    {
        [Fact]
        public void Arquivo2SeparaTreinamentoETestePelaRegraDe5Sextos()
        {
            // 18 linhas (tempo, vento, temperatura, potência = i + 1), potência 0,5 nas linhas 3 e 16:
            // 15 amostras aceitas vão ao treinamento, e o teste fica com o que resta (só a linha 17)
            string caminho = Path.Combine(Path.GetTempPath(), "Dados_2-" + Guid.NewGuid() + ".xlsx");
            Planilha.Escrever(caminho, Enumerable.Range(0, 18).Select(i => new double[] { i, i, 20 + i, i == 3 || i == 16 ? 0.5 : i + 1 }));

            LeituraPlanilha lp = new LeituraPlanilha(caminho, 2);

            Assert.Equal(new[] { 1.0, 2, 3, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }, lp.valoresTreinamentoSerieTemporal.Select(v => v[2]));
            // Training index 3 is sheet row i = 4, since row 3 was rejected; the tempo column is
            // gone and vento, temperatura and potência stay, in that order.
            Assert.Equal(new[] { 4.0, 24, 5 }, lp.valoresTreinamentoSerieTemporal[3]);
            Assert.Equal(new[] { 17.0, 37, 18 }, lp.valoresTesteSerieTemporal.Single());
            File.Delete(caminho);
        }

        [Fact]
        public void Arquivo1PulaAsLinhasIniciaisEFazAMediaDeGruposDe6()
        {
            LeituraPlanilha lp = new LeituraPlanilha(Planilha.Arquivo1, 1);

            // Os grupos g % 5 == 4 têm potência média abaixo de 1 e ficam de fora
            int[] grupos = Enumerable.Range(0, 40).Where(g => g % 5 != 4).ToArray();
            Assert.Equal(grupos.Length, lp.valoresTreinamentoSerieTemporal.Count);
            for (int i = 0; i < grupos.Length; i++)
            {
                // The ±100 offsets cancel within each group of 6, so its means are exactly
                // vento·1000 and potência·1000, which come back as vento and 0.05·vento³.
                double vento = 3 + grupos[i] / 4.0;
                Assert.Equal(vento, lp.valoresTreinamentoSerieTemporal[i][0], 9);
                Assert.Equal(Planilha.Potencia(vento), lp.valoresTreinamentoSerieTemporal[i][1], 9);
            }
            Assert.Empty(lp.valoresTesteSerieTemporal);
        }

        [Fact]
        public void PlanilhaInexistenteDeixaAsListasVazias()
        {
            // The constructor must not throw for a path with no file behind it.
            LeituraPlanilha lp = new LeituraPlanilha(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx"), 1);

            Assert.Empty(lp.valoresTreinamentoSerieTemporal);
            Assert.Empty(lp.valoresTesteSerieTemporal);
        }
    }
}
