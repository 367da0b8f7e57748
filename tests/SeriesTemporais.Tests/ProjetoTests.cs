/*
 * Tests Projeto's private plotting and report methods by reflection, running each inside a fresh
 * temporary working folder so the files it writes land there. Plots are checked by counting
 * series-colored pixels in the PNG. Reports are checked by parsing the tab-separated summary and
 * searching the text files for expected lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace SeriesTemporais.Tests
{
    public class ProjetoTests
    {
        // O construtor de Projeto roda o experimento inteiro: os métodos privados são chamados direto
        static object Chamar(string metodo, params object[] argumentos)
        {
            // GetUninitializedObject runs no constructor and no field initializer, so arquivoDados
            // is the only field set and every other field keeps its default.
            Projeto projeto = (Projeto)FormatterServices.GetUninitializedObject(typeof(Projeto));
            typeof(Projeto).GetField("arquivoDados", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(projeto, 1);
            // An exception thrown inside the method reaches the test wrapped in a
            // TargetInvocationException.
            return typeof(Projeto).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(projeto, argumentos);
        }

        // Conta, dentro da área do gráfico (à esquerda da legenda), os pixels de cada cor de série
        static void VerificarLinhas(string arquivo, params Color[] cores)
        {
            using (Bitmap imagem = new Bitmap(arquivo))
            {
                Assert.Equal(new Size(1000, 500), imagem.Size);
                foreach (Color cor in cores)
                {
                    int pixels = 0;
                    for (int x = 100; x < 800; x++)
                        for (int y = 60; y < 440; y++)
                            if (imagem.GetPixel(x, y).ToArgb() == cor.ToArgb())
                                pixels++;
                    // The failure message carries the count found for that color.
                    Assert.True(pixels > 100, cor.Name + ": " + pixels);
                }
            }
        }

        [Fact]
        public void PlotarGraficoEConvergenciaGravamPngComAsLinhas()
        {
            string pasta = Planilha.NaPastaTemporaria(() =>
            {
                List<double> reais = Enumerable.Range(0, 24).Select(i => 50 + 30 * Math.Sin(i / 4.0)).ToList();
                Chamar("PlotarGrafico", reais, reais.Select(v => v * 0.8).ToList(), "SACS - 1 dia", 24);

                List<List<double>> evolucao = new List<List<double>>
                {
                    Enumerable.Range(0, 100).Select(j => 50000.0 / (1 + j)).ToList(),
                    Enumerable.Range(0, 100).Select(j => 80000.0 - 700 * j).ToList()
                };
                Chamar("PlotarGraficoConvergencia", new[] { "SACS", "CS" }, evolucao, 100);
            });

            // RoyalBlue and OrangeRed are the first two colors in the chart stub's cycle, used by
            // the first and second series.
            VerificarLinhas(Path.Combine(pasta, "SACS - 1 dia.png"), Color.RoyalBlue, Color.OrangeRed);
            // The convergence file name carries the iteration count passed in, here 100.
            VerificarLinhas(Path.Combine(pasta, "Convergência dos Algoritmos (Iterações = 100).png"), Color.RoyalBlue, Color.OrangeRed);
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void GerarResultadosResumeMediaDesvioCVEPD()
        {
            // Dois algoritmos, duas execuções, duas medidas; o menor MAPE geral é 10
            string pasta = Planilha.NaPastaTemporaria(() => Chamar("GerarResultados",
                new double[] { 10, 12 }, new double[] { 10, 30 },
                new[] { new double[] { 10, 20 }, new double[] { 30, 30 } },
                new[] { new[] { new double[] { 1, 2 }, new double[] { 3, 4 } }, new[] { new double[] { 5, 6 }, new double[] { 5, 6 } } },
                new[] { new double[] { 100, 300 }, new double[] { 50, 50 } },
                new[] { "SACS", "CS" }, new[] { "MSE", "MAE" }, 2, 10.0));

            string[] resultados = File.ReadAllLines(Path.Combine(pasta, "Resultados.txt"));
            // SACS's runs 10 and 20 give mean 15 and sample SD √((5² + 5²) / 1) = √50, so CV is
            // √50 / 15 · 100; its 100 and 300 give mean 200 and SD √20000 = 20·√50.
            double sd = Math.Sqrt(50);
            Assert.Equal(new[] { 10, 10, 15, sd, sd / 15 * 100, 0, 200, 20 * sd, 20 * sd / 200 * 100 }, resultados[1].Split('\t').Skip(1).Select(double.Parse), new Tolerancia());
            // CS's PD of 20 is (12 − 10) / 10 · 100 against the overall best of 10; its equal runs
            // give SD and CV of 0.
            Assert.Equal(new double[] { 12, 30, 30, 0, 0, 20, 50, 0, 0 }, resultados[2].Split('\t').Skip(1).Select(double.Parse), new Tolerancia());

            string erros = File.ReadAllText(Path.Combine(pasta, "Valores Erro.txt"));
            // The (2) is the second run: SACS's MAE values are 2 and 4 (mean 3) and its MSE values
            // 1 and 3, whose sample SD is √2.
            Assert.Contains("   Valor MAE(2) = 4", erros);
            Assert.Contains("   Média MAE = 3", erros);
            Assert.Contains("   SD MSE = " + Math.Sqrt(2), erros);
            Assert.Contains("   Valor Objetivo(2) = 20", File.ReadAllText(Path.Combine(pasta, "Valores Objetivo.txt")));
            Directory.Delete(pasta, true);
        }

        class Tolerancia : IEqualityComparer<double>
        {
            public bool Equals(double x, double y)
            {
                // The tolerance is absolute near zero and relative, 1e-9 of |x|, once |x| passes
                // 1.
                return Math.Abs(x - y) < 1e-9 * Math.Max(1, Math.Abs(x));
            }

            public int GetHashCode(double x)
            {
                // A constant hash keeps values that are equal within the tolerance from being told
                // apart by their hashes.
                return 0;
            }
        }
    }
}
