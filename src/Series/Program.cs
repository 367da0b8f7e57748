/*
 * Reads a numeric series from a spreadsheet and runs a grid search of exponential smoothing
 * forecasts over it: simple smoothing, a level-plus-slope linear model, and seasonal models in
 * multiplicative and additive forms. The linear and seasonal forecasts come from mutually
 * recursive getters that fill the shared TrendLevel, TrendSlope and SeasonalFlatting lists as memo
 * tables indexed by time, and each forecast call replaces those lists before it starts. For each
 * parameter combination the forecasts are written to a text file, scored by CompararErros against
 * the real values and drawn to a PNG chart by PlotarGrafico. Everything runs from the constructor,
 * which Main triggers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms.DataVisualization.Charting;
using SeriesTemporais;

namespace Series
{
    /// <summary>
    /// The three memo lists belong to the instance and every Previsao method replaces them, so all
    /// forecasts made through one instance share and overwrite the same tables.
    /// </summary>
    class SeriesTemporais
    {
        /// <summary>
        /// Level estimate per time index. An entry is appended only when Count equals its index,
        /// which the getters ensure by computing index t-1 before index t.
        /// </summary>
        public List<double> TrendLevel;
        /// <summary>
        /// Slope estimate per time index, filled under the same append-at-Count rule as TrendLevel.
        /// </summary>
        public List<double> TrendSlope;
        /// <summary>
        /// Seasonal factor per time index: a ratio in the multiplicative model, an offset in the
        /// additive one. Entries below the season length come from the first season.
        /// </summary>
        public List<double> SeasonalFlatting;

        /// <summary>
        /// Runs the whole experiment with a season length of 6 and a 4-step horizon, taking the
        /// element at index 2 of each row list that LeituraPlanilha returns as the series.
        /// </summary>
        public SeriesTemporais()
        {
            int horizontePredicao = 4;
            int tamanhoSazonalidade = 6;
            string pathFile = @"D:\Usuario\Projetos_Visual_Studio_2012\SeriesTemporais\SeriesTemporais\Files\Dados2.xlsx";
            LeituraPlanilha l = new LeituraPlanilha(pathFile, 2);
            List<List<double>> lista = l.valoresTreinamentoSerieTemporal;
            List<double> valores = new List<double>();
            foreach (List<double> item in lista)
            {
                valores.Add(item[2]);
            }

            TestarArquivoGeral(valores, tamanhoSazonalidade, horizontePredicao);
        }

        /// <summary>
        /// Recursive form of F(t) = a*V[t-1] + (1-a)*F(t-1) with F(0) = V[0], so F(t) uses only
        /// values before t, and t may equal V.Count for a forecast one step past the data.
        /// Recursion depth is t and nothing is cached. Example: V = [10, 20], a = 0.5 gives F(1) =
        /// 10 and F(2) = 0.5*20 + 0.5*10 = 15. With a = 0 every F is V[0]; with a = 1, F(t) =
        /// V[t-1].
        /// </summary>
        public double PrevisaoAlisamentoExponencialSimples(List<double> V, int t, double a)
        {
            if (t == 0)
                return V[0];
            else
                return a * V[t - 1] + (1 - a) * PrevisaoAlisamentoExponencialSimples(V, t - 1, a);
        }

        /// <summary>
        /// Memoized level lookup for the linear model: cached entries return directly, t = 0 seeds
        /// V[0], and any other index is computed and stored by S.
        /// </summary>
        public double GetTrendLevel(List<double> V, int t, double a, double b)
        {
            if (TrendLevel.Count > t)
                return TrendLevel[t];
            else
            {
                if (t == 0)
                {
                    TrendLevel.Add(V[0]);
                    return V[0];
                }
                else
                    return S(V, t, a, b);
            }
        }

        /// <summary>
        /// The slope at t = 0 is seeded with the first difference V[1] - V[0], so V needs at least
        /// two values.
        /// </summary>
        public double GetTrendSlope(List<double> V, int t, double a, double b)
        {
            if (TrendSlope.Count > t)
                return TrendSlope[t];
            else
            {
                if (t == 0)
                {
                    TrendSlope.Add(V[1] - V[0]);
                    return V[1] - V[0];
                }
                else
                    return T(V, t, a, b);
            }
        }

        /// <summary>
        /// Level update L(t) = a*V[t] + (1-a)*(L(t-1) + T(t-1)). Fetching index t-1 first fills
        /// both lists up to t-1, so the Add below lands at index t.
        /// </summary>
        public double S(List<double> V, int t, double a, double b)
        {
            double L = GetTrendLevel(V, t - 1, a, b);
            double T = GetTrendSlope(V, t - 1, a, b);
            double Ft = a * V[t] + (1 - a) * (L + T);
            if (TrendLevel.Count > t)
                TrendLevel[t] = Ft;
            else
                TrendLevel.Add(Ft);
            return Ft;
        }

        /// <summary>
        /// Slope update T(t) = b*(L(t) - L(t-1)) + (1-b)*T(t-1). Asking for L(t) first also
        /// computes T(t-1), so the slope Add lands at index t.
        /// </summary>
        public double T(List<double> V, int t, double a, double b)
        {
            double Gt = b * (GetTrendLevel(V, t, a, b) - GetTrendLevel(V, t - 1, a, b)) + (1 - b) * GetTrendSlope(V, t - 1, a, b);
            if (TrendSlope.Count > t)
                TrendSlope[t] = Gt;
            else
                TrendSlope.Add(Gt);
            return Gt;
        }

        /// <summary>
        /// Forecast m steps past origin t as L(t) + m*T(t). The lists are replaced on every call,
        /// so each forecast recomputes from index 0. Example: V = [10, 12, 15], a = b = 0.5: L0 =
        /// 10, T0 = 2, L1 = 0.5*12 + 0.5*12 = 12, T1 = 0.5*2 + 0.5*2 = 2, so t = 1, m = 1 gives 14.
        /// </summary>
        public double PrevisaoAlisamentoExponencialLinear(List<double> V, int t, int m, double a, double b)
        {
            TrendLevel = new List<double>();
            TrendSlope = new List<double>();
            double Ft = GetTrendLevel(V, t, a, b);
            double Gt = GetTrendSlope(V, t, a, b);
            return Ft + m * Gt;
        }

        /// <summary>
        /// Initial level for the seasonal models: the mean of the first l values, stored at index
        /// l-1 after l-1 zero placeholders. The padding assumes TrendLevel is empty, which holds
        /// when recursion starts at t of l-1 or more, since index l-1 is then the first one stored.
        /// </summary>
        public double ValorInicialTrendLevel(List<double> V, int l)
        {
            double sum = 0;
            for (int i = 0; i < l; i++)
                sum += V[i];
            double media = sum / l;
            for (int i = 0; i < l - 1; i++)
                TrendLevel.Add(0);
            TrendLevel.Add(media);
            return media;
        }

        /// <summary>
        /// Seasonal-model level lookup. Recursion from any t of l-1 or more stops at l-1, where the
        /// first-season mean is stored; the t = 0 branch returns V[0] without caching it.
        /// </summary>
        public double GetTrendLevel(List<double> V, int t, int l, double a, double b, double c, bool modelo)
        {
            if (TrendLevel.Count > t)
                return TrendLevel[t];
            else
            {
                if (t == l - 1)
                    return ValorInicialTrendLevel(V, l);
                else if (t == 0)
                    return V[0];
                else
                    return S(V, t, l, a, b, c, modelo);
            }
        }

        /// <summary>
        /// Initial slope: the average over i &lt; l of (V[l+i] - V[i]) / l, the per-step change
        /// between matching points of the first two seasons, so V needs at least 2l values.
        /// Example: l = 2, V = [1, 2, 3, 4] gives (2/2 + 2/2) / 2 = 1. Like the level, it pads l-1
        /// zeros so the value sits at index l-1.
        /// </summary>
        public double ValorInicialTrendSlope(List<double> V, int l)
        {
            double sum = 0;
            int pos = l;

            for (int i = 0; i < l; pos++, i++)
                sum += (V[pos] - V[i]) / l;

            double soma = sum / l;
            for (int i = 0; i < l - 1; i++)
                TrendSlope.Add(0);
            TrendSlope.Add(soma);
            return soma;
        }

        /// <summary>
        /// Slope lookup for the seasonal models, bottoming out at l-1 like the level; t = 0 returns
        /// 0 uncached.
        /// </summary>
        public double GetTrendSlope(List<double> V, int t, int l, double a, double b, double c, bool modelo)
        {
            if (TrendSlope.Count > t)
                return TrendSlope[t];
            else
            {
                if (t == l - 1)
                    return ValorInicialTrendSlope(V, l);
                else if (t == 0)
                    return 0;
                else
                    return T(V, t, l, a, b, c, modelo);
            }
        }

        /// <summary>
        /// Builds all l first-season factors against the initial level TrendLevel[l-1], so that
        /// level must exist before this runs. S and the forecast method both fetch the level first.
        /// Multiplicative factors are V[i]/mean, additive ones V[i] - mean. Example: a first season
        /// of [8, 12] gives a mean of 10 and factors 0.8 and 1.2, or -2 and 2. A zero mean in the
        /// multiplicative form yields Infinity or NaN.
        /// </summary>
        public double ValorInicialSeasonalFlatting(List<double> V, int l, int t, bool modelo)
        {
            double media = TrendLevel[l - 1];
            for (int i = 0; i < l; i++)
                if (modelo)
                    SeasonalFlatting.Add(V[i] / media);
                else
                    SeasonalFlatting.Add(V[i] - media);
            return SeasonalFlatting[t];
        }

        public double GetSeasonalFlatting(List<double> V, int t, int l, double a, double b, double c, bool modelo)
        {
            if (SeasonalFlatting.Count > t)
                return SeasonalFlatting[t];
            else
            {
                // Indices below l are filled from the first-season factors. The first call builds
                // all l factors at once and then returns index t from the freshly filled list.
                if (t < l)
                    return ValorInicialSeasonalFlatting(V, l, t, modelo);
                else
                    return I(V, t, l, a, b, c, modelo);
            }
        }

        /// <summary>
        /// Seasonal level update: the current value with the season removed (divided by the factor
        /// at t-l, or minus it) is blended with the previous level plus slope. Level and slope at
        /// t-1 are fetched before the factor so that the initial level exists when
        /// ValorInicialSeasonalFlatting reads it.
        /// </summary>
        public double S(List<double> V, int t, int l, double a, double b, double c, bool modelo)
        {
            double prevTrendLevel = GetTrendLevel(V, t - 1, l, a, b, c, modelo);
            double prevTrendSlope = GetTrendSlope(V, t - 1, l, a, b, c, modelo);
            double prevSeasonalFlatting = GetSeasonalFlatting(V, t - l, l, a, b, c, modelo);
            double soma;
            if (modelo)
                soma = a * V[t] / prevSeasonalFlatting + (1 - a) * (prevTrendLevel + prevTrendSlope);
            else
                soma = a * (V[t] - prevSeasonalFlatting) + (1 - a) * (prevTrendLevel + prevTrendSlope);
            if (TrendLevel.Count > t)
                TrendLevel[t] = soma;
            else
                TrendLevel.Add(soma);
            return soma;
        }

        /// <summary>
        /// Same slope update as the linear model, applied to the seasonal level.
        /// </summary>
        public double T(List<double> V, int t, int l, double a, double b, double c, bool modelo)
        {
            double soma = b * (GetTrendLevel(V, t, l, a, b, c, modelo) - GetTrendLevel(V, t - 1, l, a, b, c, modelo)) + (1 - b) * GetTrendSlope(V, t - 1, l, a, b, c, modelo);
            if (TrendSlope.Count > t)
                TrendSlope[t] = soma;
            else
                TrendSlope.Add(soma);
            return soma;
        }

        /// <summary>
        /// Factor update: c times the current value relative to the level at t (as a ratio or a
        /// difference), plus (1-c) times the factor one season earlier. The value is returned as
        /// computed, and the Add stores it at the current end of the list, which is index t only
        /// when entries 0 to t-1 already exist.
        /// </summary>
        public double I(List<double> V, int t, int l, double a, double b, double c, bool modelo)
        {
            double prevTrendLevel = GetTrendLevel(V, t, l, a, b, c, modelo);
            double prevSeasonalFlatting = GetSeasonalFlatting(V, t - l, l, a, b, c, modelo);
            double soma;
            if (modelo)
                soma = c * V[t] / prevTrendLevel + (1 - c) * prevSeasonalFlatting;
            else
                soma = c * (V[t] - prevTrendLevel) + (1 - c) * prevSeasonalFlatting;
            if (SeasonalFlatting.Count > t)
                SeasonalFlatting[t] = soma;
            else
                SeasonalFlatting.Add(soma);
            return soma;
        }

        public double PrevisaoAlisamentoExponencialSazonal(List<double> V, int t, int m, int l, double a, double b, double c, bool modelo)
        {
            TrendLevel = new List<double>();
            TrendSlope = new List<double>();
            SeasonalFlatting = new List<double>();
            double F = GetTrendLevel(V, t, l, a, b, c, modelo);
            double T = GetTrendSlope(V, t, l, a, b, c, modelo);
            // Example: l = 6, t = 5, m = 1 gives index 0, the first initial factor, which
            // seasonalises the first forecast, the one for index 6.
            int mm = (t - l + m);
            if (mm > V.Count - 1)
            {
                mm = mm % l;
            }
            // Fetched after F and T; computing them fills the factors up to index t-l.
            double I = GetSeasonalFlatting(V, mm, l, a, b, c, modelo);
            if (modelo)
                return (F + m * T) * I;
            else
                return F + m * T + I;
        }

        /// <summary>
        /// Runs the seasonal model for one parameter set: one-step forecasts for every t from the
        /// season length on, each from origin t-1, then horizon forecasts from the last point. The
        /// scores compare only the first valores.Count - l forecasts, because GetErros walks the
        /// real list; the horizon values are only written and plotted.
        /// </summary>
        public void TestarArquivoSazonalWinters(List<double> valores, double a, double b, double c, bool modelo, int tamanhoSazonalidade, int horizontePredicao)
        {
            TextWriter writer = new StreamWriter(@"...\...\Files\Sazonal.txt");
            List<double> previstos = new List<double>();
            
            writer.WriteLine("\n############################ Real ############################\n");
            for (int i = 0; i < valores.Count; i++)
                writer.WriteLine("A(t = " + i + ") = " + valores[i]);

            writer.WriteLine("\n############################ Previsto ############################\n");

            //Previsão Sazonal Winters
            for (int t = tamanhoSazonalidade; t < valores.Count; t++)
            {
                int m = 1;
                double previsao = PrevisaoAlisamentoExponencialSazonal(valores, t - 1, m, tamanhoSazonalidade, a, b, c, modelo);
                previstos.Add(previsao);
            }
            {
                for (int m = 1; m <= horizontePredicao; m++)
                {
                    int t = valores.Count - 1;
                    double previsao = PrevisaoAlisamentoExponencialSazonal(valores, t, m, tamanhoSazonalidade, a, b, c, modelo);
                    previstos.Add(previsao);
                }
            }

            // Labels start at the season length because the first forecast is for that index.
            for (int i = 0; i < previstos.Count; i++)
                writer.WriteLine("F(t = " + (i + tamanhoSazonalidade) + ", a = " + a + ", b = " + b + ", c = " + c + ") = " + previstos[i]);

            CompararErros(valores.GetRange(tamanhoSazonalidade, valores.Count - tamanhoSazonalidade), previstos, writer);
            writer.Close();
            PlotarGrafico(valores, previstos, a, modelo ? 2 : 3, b, c, tamanhoSazonalidade, horizontePredicao);
        }

        /// <summary>
        /// Grid search over a, b and c in steps of 0.1. The loops nest, so each a runs the linear
        /// model for every b, and each (a, b) pair runs both seasonal models for every c: 11
        /// simple, 121 linear and 1331 runs of each seasonal model, each with its own block of text
        /// and its own chart. The parameters accumulate by repeated addition, so labels and image
        /// names show rounding such as 0.30000000000000004, and the last step falls just below 1.
        /// </summary>
        public void TestarArquivoGeral(List<double> valores, int tamanhoSazonalidade, int horizontePredicao)
        {
            TextWriter writer = new StreamWriter(@"...\...\Files\Simples.txt");
            TextWriter writer1 = new StreamWriter(@"...\...\Files\Linear.txt");
            TextWriter writer2 = new StreamWriter(@"...\...\Files\Sazonal Multiplicativo.txt");
            TextWriter writer3 = new StreamWriter(@"...\...\Files\Sazonal Aditivo.txt");
            List<double> previstos = new List<double>();
            List<double> previstos1 = new List<double>();
            List<double> previstos2 = new List<double>();
            List<double> previstos3 = new List<double>();
            double previsao;

            //Printaria os códigos no arquivo
            writer.WriteLine("\n############################ Real ############################\n");
            writer1.WriteLine("\n############################ Real ############################\n");
            writer2.WriteLine("\n############################ Real ############################\n");
            writer3.WriteLine("\n############################ Real ############################\n");

            for (int i = 0; i < valores.Count; i++)
            {
                writer.WriteLine("A(t = " + i + ") = " + valores[i]);
                writer1.WriteLine("A(t = " + i + ") = " + valores[i]);
                writer2.WriteLine("A(t = " + i + ") = " + valores[i]);
                writer3.WriteLine("A(t = " + i + ") = " + valores[i]);
            }
            writer.WriteLine("\n############################ Previsto ############################\n");
            writer1.WriteLine("\n############################ Previsto ############################\n");
            writer2.WriteLine("\n############################ Previsto ############################\n");
            writer3.WriteLine("\n############################ Previsto ############################\n");

            //Previsão Simples
            for (double a = 0; a <= 1; a += 0.1)
            {
                int t;

                // t runs up to valores.Count inclusive, giving one forecast past the data;
                // CompararErros scores only the first Count entries, and PlotarGrafico type 0
                // draws the extra point.
                for (t = 0; t <= valores.Count; t++)
                {
                    previsao = PrevisaoAlisamentoExponencialSimples(valores, t, a);
                    previstos.Add(previsao);
                    writer.WriteLine("F(t = " + t + ", a = " + a + ") = " + previsao);
                }
                CompararErros(valores, previstos, writer);
                PlotarGrafico(valores, previstos, a, 0, null, null, null, null);
                previstos = new List<double>();
                
                //Previsão Linear
                for (double b = 0; b <= 1; b += 0.1)
                {
                    int m;

                    // One-step forecasts from each origin t, whose level already includes V[t];
                    // each is stored at index t, so previstos1[t] is scored against valores[t].
                    for (t = 0; t < valores.Count; t++)
                    {
                        m = 1;
                        previsao = PrevisaoAlisamentoExponencialLinear(valores, t, m, a, b);
                        previstos1.Add(previsao);
                        writer1.WriteLine("F(t = " + t + ", a = " + a + ", b = " + b + ") = " + previsao);
                    }
                    {
                        // Horizon forecasts from the last origin extend previstos1 to Count +
                        // horizontePredicao entries, the length PlotarGrafico type 1 reads.
                        for (m = 1; m <= horizontePredicao; m++)
                        {
                            t = valores.Count - 1;
                            previsao = PrevisaoAlisamentoExponencialLinear(valores, t, m, a, b);
                            previstos1.Add(previsao);
                            writer1.WriteLine("F(t = " + (t + m) + ", a = " + a + ", b = " + b + ") = " + previsao);
                        }
                    }
                    CompararErros(valores, previstos1, writer1);
                    PlotarGrafico(valores, previstos1, a, 1, b, null, null, horizontePredicao);
                    previstos1 = new List<double>();


                    // c only affects the seasonal models, so both of them run inside this
                    // innermost loop.
                    for (double c = 0; c <= 1; c += .1)
                        //Previsão Sazonal Winters Multiplicativo
                    {
                        // Seasonal forecasts start at the season length, each from origin t-1, so
                        // previstos2[0] is the forecast for index l.
                        for (t = tamanhoSazonalidade; t < valores.Count; t++)
                        {
                            m = 1;
                            previsao = PrevisaoAlisamentoExponencialSazonal(valores, t - 1, m, tamanhoSazonalidade, a, b, c, true);
                            previstos2.Add(previsao);
                            writer2.WriteLine("F(t = " + t + ", a = " + a + ", b = " + b + ", c = " + c + ") = " + previsao);
                        }
                        {
                            for (m = 1; m <= horizontePredicao; m++)
                            {
                                t = valores.Count - 1;
                                previsao = PrevisaoAlisamentoExponencialSazonal(valores, t, m, tamanhoSazonalidade, a, b, c, true);
                                previstos2.Add(previsao);
                                writer2.WriteLine("F(t = " + (t + m) + ", a = " + a + ", b = " + b + ", c = " + c + ") = " + previsao);
                            }
                            // GetRange aligns the real values with previstos2, so element i of
                            // each refers to time l+i.
                            CompararErros(valores.GetRange(tamanhoSazonalidade, valores.Count - tamanhoSazonalidade), previstos2, writer2);
                            PlotarGrafico(valores, previstos2, a, 2, b, c, tamanhoSazonalidade, horizontePredicao);
                            previstos2 = new List<double>();
                        }

                        //Previsão Sazonal Winters Aditivo
                        for (t = tamanhoSazonalidade; t < valores.Count; t++)
                        {
                            m = 1;
                            previsao = PrevisaoAlisamentoExponencialSazonal(valores, t - 1, m, tamanhoSazonalidade, a, b, c, false);
                            previstos3.Add(previsao);
                            writer3.WriteLine("F(t = " + t + ", a = " + a + ", b = " + b + ", c = " + c + ") = " + previsao);
                        }
                        {
                            for (m = 1; m <= horizontePredicao; m++)
                            {
                                t = valores.Count - 1;
                                previsao = PrevisaoAlisamentoExponencialSazonal(valores, t, m, tamanhoSazonalidade, a, b, c, false);
                                previstos3.Add(previsao);
                                writer3.WriteLine("F(t = " + (t + m) + ", a = " + a + ", b = " + b + ", c = " + c + ") = " + previsao);
                            }
                            CompararErros(valores.GetRange(tamanhoSazonalidade, valores.Count - tamanhoSazonalidade), previstos3, writer3);
                            PlotarGrafico(valores, previstos3, a, 3, b, c, tamanhoSazonalidade, horizontePredicao);
                            previstos3 = new List<double>();
                        }
                    }
                }
            }
            // Closing flushes the buffered text to the four files.
            writer.Close();
            writer1.Close();
            writer2.Close();
            writer3.Close();
        }

        /// <summary>
        /// Draws the real series and a forecast series on a 1000x500 line chart and saves it as a
        /// PNG whose name holds the model and parameters. tipo 0 to 3 selects simple, linear,
        /// multiplicative or additive. Any other value is labelled additive but matches no drawing
        /// branch, so nothing is saved.
        /// </summary>
        public void PlotarGrafico(List<double> valoresReais, List<double> valoresPrevistos, double a, int tipo, double? b = null, double? c = null, int? tamanhoSazonalidade = null, int? horizontePredicao = null)
        {
            Chart Chart1 = new Chart();
            string modelo = tipo == 0 ? "Simples" : tipo == 1 ? "Linear" : tipo == 2 ? "Sazonal Multiplicativo" : "Sazonal Aditivo";

            Chart1.Titles.Add("Previsão de Séries Temporais - " + modelo);
            Chart1.Titles[0].Font = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold);
            Chart1.Width = 1000;
            Chart1.Height = 500;

            Chart1.ChartAreas.Add(new ChartArea());
            Chart1.ChartAreas[0].AxisX.Title = "Tempo";
            Chart1.ChartAreas[0].AxisX.TitleFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            Chart1.ChartAreas[0].AxisX.Interval = 1;
            Chart1.ChartAreas[0].AxisX.Minimum = 0;
            Chart1.ChartAreas[0].AxisY.Title = "Valor";
            Chart1.ChartAreas[0].AxisY.TitleFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);

            Chart1.Legends.Add("Legenda");
            Chart1.Legends[0].Title = "Legenda";
            Chart1.Legends[0].Alignment = StringAlignment.Center;
            Chart1.Legends[0].Docking = Docking.Right;

            Chart1.Series.Add("Real");
            Chart1.Series[0].ChartType = SeriesChartType.Line;
            Chart1.Series[0].LegendText = "Real";
            Chart1.Series[0].IsVisibleInLegend = true;

            Chart1.Series.Add("Previsão");
            Chart1.Series[1].ChartType = SeriesChartType.Line;
            Chart1.Series[1].LegendText = "Previsão";
            Chart1.Series[1].IsVisibleInLegend = true;

            // Type 0 needs one more forecast than there are real values, because the point after
            // the loop reads valoresPrevistos[Count].
            if (tipo == 0)
            {
                int t;
                for (t = 0; t < valoresReais.Count; t++)
                {
                    Chart1.Series[0].Points.Add(new DataPoint(t, valoresReais[t]));
                    Chart1.Series[1].Points.Add(new DataPoint(t, valoresPrevistos[t]));
                }

                Chart1.Series[1].Points.Add(new DataPoint(t, valoresPrevistos[t]));

                Chart1.DataBind();
                Chart1.Visible = true;
                Chart1.SaveImage(@"...\...\Images\Chart " + modelo + " (a = " + a + ").png", ChartImageFormat.Png);
            }
            else if (tipo == 1)
            {
                int t;
                for (t = 0; t < valoresReais.Count; t++)
                {
                    Chart1.Series[0].Points.Add(new DataPoint(t, valoresReais[t]));
                    Chart1.Series[1].Points.Add(new DataPoint(t, valoresPrevistos[t]));
                }
                // Horizon points continue from x = Count and read entries Count to Count + horizon
                // - 1. A null horizontePredicao compares false and adds no points.
                for (int m = 0; m < horizontePredicao; m++)
                    Chart1.Series[1].Points.Add(new DataPoint(t + m, valoresPrevistos[t + m]));

                Chart1.DataBind();
                Chart1.Visible = true;
                Chart1.SaveImage(@"...\...\Images\Chart " + modelo + " (a = " + a + ", b = " + b + ").png", ChartImageFormat.Png);
            }
            else if (tipo == 2 || tipo == 3)
            {
                int t;
                for (t = 0; t < valoresReais.Count; t++)
                {
                    Chart1.Series[0].Points.Add(new DataPoint(t, valoresReais[t]));
                    // The first l forecast points copy the real values, since seasonal forecasts
                    // start at index l; after that, point t uses valoresPrevistos[t - l].
                    // tamanhoSazonalidade must not be null here, because .Value on null throws.
                    if (t < tamanhoSazonalidade)
                        Chart1.Series[1].Points.Add(new DataPoint(t, valoresReais[t]));
                    else
                        Chart1.Series[1].Points.Add(new DataPoint(t, valoresPrevistos[t-tamanhoSazonalidade.Value]));
                }
                // Horizon points sit at Count + m and read valoresPrevistos[Count - l + m], the
                // entries after the Count - l one-step forecasts.
                for (int m = 0; m < horizontePredicao; m++)
                    Chart1.Series[1].Points.Add(new DataPoint(t + m, valoresPrevistos[t - tamanhoSazonalidade.Value + m]));

                Chart1.DataBind();
                Chart1.Visible = true;
                Chart1.SaveImage(@"...\...\Images\Chart " + modelo + " (a = " + a + ", b = " + b + ", c = " + c + ").png", ChartImageFormat.Png);
            }

            // The grid draws thousands of charts: release each one and its fonts once saved.
            Chart1.Titles[0].Font.Dispose();
            Chart1.ChartAreas[0].AxisX.TitleFont.Dispose();
            Chart1.ChartAreas[0].AxisY.TitleFont.Dispose();
            Chart1.Dispose();
        }

        /// <summary>
        /// Writes seven scores for one run. previstos may be longer than reais: every metric walks
        /// the real list, so extra forecasts are ignored.
        /// </summary>
        public void CompararErros(List<double> reais, List<double> previstos, TextWriter writer)
        {
            List<double> erros = GetErros(reais, previstos);
            double media = GetMedia(reais);
            writer.WriteLine();
            writer.WriteLine("MSE = " + MSE(erros));
            writer.WriteLine("MAE = " + MAE(erros));
            writer.WriteLine("MAPE = " + MAPE(reais, erros) + "%");
            writer.WriteLine("R2 = " + R2(reais, previstos, media));
            writer.WriteLine("POCID = " + POCID(reais, previstos) + "%");
            writer.WriteLine("UTHEIL = " + UTHEIL(reais, previstos));
            writer.WriteLine("ARV = " + ARV(reais, previstos));
            writer.WriteLine();
        }

        /// <summary>
        /// Arithmetic mean; an empty list gives 0/0, which is NaN.
        /// </summary>
        public double GetMedia(List<double> valores)
        {
            double media = 0;
            foreach (double element in valores)
                media += element;
            return media / valores.Count;
        }

        /// <summary>
        /// Signed error previsto - real for each index of reais, so previstos needs at least as
        /// many entries.
        /// </summary>
        public List<double> GetErros(List<double> reais, List<double> previstos)
        {
            List<double> erros = new List<double>();
            for (int t = 0; t < reais.Count; t++)
            {
                erros.Add(previstos[t] - reais[t]);
            }

            return erros;
        }

        /// <summary>
        /// Mean squared error; squaring makes the sign convention of GetErros irrelevant.
        /// </summary>
        public double MSE(List<double> erros)
        {
            double MSE = 0;
            foreach (double element in erros)
            {
                MSE += Math.Pow(element, 2);
            }
            return MSE / erros.Count;
        }

        public double MAE(List<double> erros)
        {
            double MAE = 0;
            foreach (double element in erros)
            {
                MAE += Math.Abs(element);
            }
            return MAE / erros.Count;
        }

        /// <summary>
        /// Mean of |erro / real| * 100; a zero real value makes its term Infinity or NaN. Example:
        /// a real value of 50 with an error of 5 adds 10.
        /// </summary>
        public double MAPE(List<double> reais, List<double> erros)
        {
            double MAPE = 0;
            for (int t = 0; t < erros.Count; t++)
            {
                MAPE += Math.Abs((erros[t] / reais[t]) * 100);
            }
            return MAPE / erros.Count;
        }

        //Critério de Nash–Sutcliffe
        public double R2(List<double> reais, List<double> previstos, double media)
        {
            // One minus the squared error over the squared spread of reais around media: 1 for a
            // perfect fit, 0 when no better than always predicting the mean, negative when worse.
            // A constant real series makes the denominator zero.
            double numerador = 0;
            double denominador = 0;
            for (int t = 0; t < reais.Count; t++)
            {
                double previsto = previstos[t];
                double real = reais[t];
                numerador += Math.Pow(previsto - real, 2);
                denominador += Math.Pow(real - media, 2);
            }
            return 1 - numerador / denominador;
        }

        //Percent of Correct Prediction of direction
        public double POCID(List<double> reais, List<double> previstos)
        {
            // Counts the steps from t = 1 where the real and forecast series changed in the same
            // direction; a zero change in either gives a product of 0 and is not counted. The
            // count is divided by reais.Count rather than by the number of steps, so the result
            // stays below 100%: three rising values matched by three rising forecasts give 2/3,
            // about 66.7%.
            double n = 0;
            for (int t = 1; t < reais.Count; t++)
            {
                double previstoT = previstos[t];
                double previsto1 = previstos[t - 1];
                double realT = reais[t];
                double real1 = reais[t - 1];
                double variacao = (realT - real1) * (previstoT - previsto1);
                if (variacao > 0)
                {
                    n = n + 1;
                }
            }
            return 100 * n / reais.Count;
        }

        //Desigualdade de Theil
        public double UTHEIL(List<double> reais, List<double> previstos)
        {
            // Squared forecast error from t = 1 divided by the squared error of predicting each
            // value with the one before it; a result below 1 means the forecasts beat that naive
            // rule.
            double numerador = 0, denominador = 0;
            for (int t = 1; t < reais.Count; t++)
            {
                double previstoT = previstos[t];
                double real1 = reais[t - 1];
                double realT = reais[t];
                numerador += Math.Pow(realT - previstoT, 2);
                // The denominator is the squared change between consecutive real values, so a flat
                // series gives a zero denominator and Infinity or NaN.
                denominador += Math.Pow(realT - real1, 2);
            }
            return numerador / denominador;
        }

        public double ARV(List<double> reais, List<double> previstos)
        {
            // Squared error over the squared spread of the forecasts around the mean of the real
            // values.
            double numerador = 0, denominador = 0;
            double media = GetMedia(reais);
            for (int t = 0; t < reais.Count; t++)
            {
                double previstoT = previstos[t];
                double realT = reais[t];
                numerador += Math.Pow(previstoT - realT, 2);
                denominador += Math.Pow(previstoT - media, 2);
            }
            // Sums over every pair, then divides the ratio by Count as well.
            return numerador / denominador / reais.Count;
        }

        /// <summary>
        /// Marks the entry point as a single-threaded apartment. Constructing the class runs the
        /// whole grid and writes every file and chart.
        /// </summary>
        [STAThread]
        static void Main()
        {
            new SeriesTemporais();
        }
    }
}
