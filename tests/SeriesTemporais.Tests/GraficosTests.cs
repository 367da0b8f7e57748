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
    public class GraficosTests
    {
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
                    Assert.True(pixels > 100, cor.Name + ": " + pixels);
                }
            }
        }

        [Fact]
        public void PlotarGraficoEConvergenciaGravamPngComAsLinhas()
        {
            // O construtor de Projeto roda o experimento inteiro: os gráficos são chamados direto
            Projeto projeto = (Projeto)FormatterServices.GetUninitializedObject(typeof(Projeto));
            typeof(Projeto).GetField("arquivoDados", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(projeto, 1);
            Func<string, object[], object> chamar = (nome, argumentos) =>
                typeof(Projeto).GetMethod(nome, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(projeto, argumentos);

            string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string anterior = Environment.CurrentDirectory;
            Directory.CreateDirectory(pasta);
            Environment.CurrentDirectory = pasta;
            try
            {
                List<double> reais = Enumerable.Range(0, 24).Select(i => 50 + 30 * Math.Sin(i / 4.0)).ToList();
                List<double> previstos = reais.Select(v => v * 0.8).ToList();
                chamar("PlotarGrafico", new object[] { reais, previstos, "SACS - 1 dia", 24 });

                List<List<double>> evolucao = new List<List<double>>
                {
                    Enumerable.Range(0, 100).Select(j => 50000.0 / (1 + j)).ToList(),
                    Enumerable.Range(0, 100).Select(j => 80000.0 - 700 * j).ToList()
                };
                chamar("PlotarGraficoConvergencia", new object[] { new[] { "SACS", "CS" }, evolucao, 100 });
            }
            finally
            {
                Environment.CurrentDirectory = anterior;
            }

            VerificarLinhas(Path.Combine(pasta, "SACS - 1 dia.png"), Color.RoyalBlue, Color.OrangeRed);
            VerificarLinhas(Path.Combine(pasta, "Convergência dos Algoritmos (Iterações = 100).png"), Color.RoyalBlue, Color.OrangeRed);
            Directory.Delete(pasta, true);
        }
    }
}
