/*
 * Tests a forecasting type that this assembly can't reference directly, so each test reaches it
 * through reflection. It is loaded by its assembly-qualified name, and because the `true` argument
 * is passed, loading throws if the name is not found. Prever and
 * CompararErrosMedeAsPrevisoesContraOsReais call methods on an instance whose constructor never
 * runs. ConstrutorEscreveAsPrevisoesEOsGraficosDeCadaModelo does run the constructor, then checks
 * the text reports and PNG charts it writes. FimDosReais reads one of those charts to measure
 * where the real-data line stops.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace SeriesTemporais.Tests
{
    public class SeriesTests
    {
        // Series.SeriesTemporais é interna ao programa Series
        static readonly Type tipo = Type.GetType("Series.SeriesTemporais, Series", true);

        /// <summary>
        /// Looks up a public method by name and invokes it, so an overloaded name makes GetMethod
        /// throw, and a missing name leaves it null. The result is unboxed, so the method must
        /// return exactly double.
        /// </summary>
        static double Prever(string metodo, params object[] argumentos)
        {
            // The object is created without running its constructor. The constructor reads a
            // spreadsheet and writes files, as the last test shows, so skipping it keeps these
            // calls free of that work.
            object series = FormatterServices.GetUninitializedObject(tipo);
            return (double)tipo.GetMethod(metodo).Invoke(series, argumentos);
        }

        [Fact]
        public void PrevisoesSeguemARecursaoDeCadaModelo()
        {
            List<double> serie = new List<double> { 10, 20 };
            // With weight 0.5, the second forecast 15 is 0.5·20 + 0.5·10, the first sample blended
            // with the second.
            Assert.Equal(10, Prever("PrevisaoAlisamentoExponencialSimples", serie, 1, 0.5));
            Assert.Equal(15, Prever("PrevisaoAlisamentoExponencialSimples", serie, 2, 0.5));

            // Holt: L0 = 10, T0 = 10, L1 = 20, T1 = 10, L2 = 27,5, T2 = 8,75
            Assert.Equal(36.25, Prever("PrevisaoAlisamentoExponencialLinear", new List<double> { 10, 20, 25, 40 }, 2, 1, 0.5, 0.5), 9);

            // Holt-Winters com estação 4: os fatores da segunda estação já vêm de I
            List<double> sazonal = new List<double> { 10, 20, 30, 20, 12, 22, 32, 22, 14, 24, 34, 24 };
            // These two calls differ only in the final flag, and their expected values differ, so
            // the flag selects between two seasonal variants.
            Assert.Equal(23.75830078125, Prever("PrevisaoAlisamentoExponencialSazonal", sazonal, 8, 1, 4, 0.5, 0.5, 0.5, false), 9);
            Assert.Equal(25.51732501055744, Prever("PrevisaoAlisamentoExponencialSazonal", sazonal, 8, 1, 4, 0.5, 0.5, 0.5, true), 9);
        }

        // Onde a linha real termina, em fração da extensão da linha prevista, na área do gráfico
        static double FimDosReais(string arquivo)
        {
            // Disposing the Bitmap releases the file handle, which lets the folder be deleted at
            // the end of the last test.
            using (Bitmap imagem = new Bitmap(arquivo))
            {
                // inicio starts at the image width so that the first OrangeRed column found lowers
                // it through Math.Min.
                int inicio = imagem.Width, fimReal = 0, fimPrevisto = 0;
                // Only columns left of 880 are scanned, and an image narrower than that makes
                // GetPixel throw.
                for (int x = 0; x < 880; x++)
                    for (int y = 0; y < imagem.Height; y++)
                    {
                        // Colours are matched exactly by ARGB, so blended edge pixels count toward
                        // neither line.
                        int cor = imagem.GetPixel(x, y).ToArgb();
                        if (cor == Color.RoyalBlue.ToArgb())
                            fimReal = x;
                        else if (cor == Color.OrangeRed.ToArgb())
                        {
                            inicio = Math.Min(inicio, x);
                            fimPrevisto = x;
                        }
                    }
                // The cast avoids integer division. For example, orange spanning x = 100 to 500
                // with blue ending at 400 gives (400 − 100) / 400 = 0.75.
                return (double)(fimReal - inicio) / (fimPrevisto - inicio);
            }
        }

        [Fact]
        public void CompararErrosMedeAsPrevisoesContraOsReais()
        {
            // Os reais e previstos do teste de FuncaoObjetivo: Theil 3 / 11 e ARV 4 / 5 / 4
            StringWriter texto = new StringWriter();
            tipo.GetMethod("CompararErros").Invoke(FormatterServices.GetUninitializedObject(tipo),
                new object[] { new List<double> { 3, 2, 5, 4 }, new List<double> { 2, 3, 4, 5 }, texto });

            // The expected text is built by concatenating the double itself, so it follows the
            // same culture-dependent formatting as a default conversion.
            Assert.Contains("UTHEIL = " + 3.0 / 11 + Environment.NewLine, texto.ToString());
            Assert.Contains("ARV = " + 4.0 / 5 / 4 + Environment.NewLine, texto.ToString());
        }

        [Fact]
        public void ConstrutorEscreveAsPrevisoesEOsGraficosDeCadaModelo()
        {
            string pasta = Planilha.NaPastaTemporaria(() =>
            {
                // Arquivo 2 com o nome que o programa abre: 14 amostras de treinamento
                Planilha.Escrever(@"D:\Usuario\Projetos_Visual_Studio_2012\SeriesTemporais\SeriesTemporais\Files\Dados2.xlsx",
                    Enumerable.Range(0, 17).Select(i => new double[] { i, 5 + i % 3, 20, 10 + 5 * (i % 4) + i }));
                // Runs the public parameterless constructor, which produces every file this test
                // inspects.
                Activator.CreateInstance(tipo);
            });

            foreach (string modelo in new[] { "Simples", "Linear", "Sazonal Multiplicativo", "Sazonal Aditivo" })
            {
                string texto = File.ReadAllText(Path.Combine(pasta, @"...\...\Files\" + modelo + ".txt"));
                Assert.Contains("A(t = 13) = 28", texto);
                Assert.Contains("MSE = ", texto);
                // Estação de 6 (a primeira previsão sazonal é a de t = 6) e horizonte de 4 (t = 14 a 17)
                if (modelo.StartsWith("Sazonal"))
                {
                    Assert.Contains("F(t = 6, a = 0, b = 0, c = 0) = ", texto);
                    Assert.DoesNotContain("F(t = 5, ", texto);
                    Assert.Contains("F(t = 17, a = 0, b = 0, c = 0) = ", texto);
                    Assert.DoesNotContain("F(t = 18, ", texto);
                }
            }
            // As 4 previsões do horizonte seguem a linha real, que para em t = 13 de 17
            Assert.InRange(FimDosReais(Path.Combine(pasta, @"...\...\Images\Chart Linear (a = 0, b = 0).png")), 0.7, 0.82);
            Assert.InRange(FimDosReais(Path.Combine(pasta, @"...\...\Images\Chart Sazonal Aditivo (a = 0, b = 0, c = 0).png")), 0.7, 0.82);
            string[] graficos = Directory.GetFiles(pasta, "*Chart *.png");
            // 11, 121 and 1331 are 11, 11² and 11³. This fits one chart per combination when each
            // of the one, two or three parameters in the chart names takes 11 values.
            Assert.Equal(11, graficos.Count(g => g.Contains("Simples")));
            Assert.Equal(121, graficos.Count(g => g.Contains("Linear")));
            Assert.Equal(1331, graficos.Count(g => g.Contains("Aditivo")));
            Directory.Delete(pasta, true);
        }
    }
}
