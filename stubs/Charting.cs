// Stand-in (stub) de System.Windows.Forms.DataVisualization.Charting, que o Mono não implementa
// (Titles.Add, Legends.Add e Series.Add faltam ou lançam exceção). Compilado só fora do Windows,
// com os membros que Projeto e Series chamam: o Chart não é um Control, e SaveImage desenha o
// gráfico de linhas com System.Drawing (título, eixos, séries, legenda) e o grava em PNG.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// SaveImage works top-down on one shrinking rectangle. Each title takes a band from the top,
    /// then each legend in turn cuts its band from the side it docks to. What is left goes to the
    /// first chart area, which draws the grid, labels and axis titles, then every series as a line
    /// clipped to the plot.
    /// </summary>
    public enum ChartImageFormat { Png }

    public enum Docking { Top, Right, Bottom, Left }

    public enum SeriesChartType { Line }

    public class Title
    {
        public string Text { get; set; }
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);

        public Title(string text)
        {
            Text = text;
        }
    }

    public class TitleCollection : List<Title>
    {
        public Title Add(string text)
        {
            Title titulo = new Title(text);
            Add(titulo);
            return titulo;
        }
    }

    public class Axis
    {
        public string Title { get; set; }
        public Font TitleFont { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
        // NaN e 0 deixam o limite e o intervalo para os pontos, como no gráfico original
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public double Interval { get; set; }
        public bool IsLogarithmic { get; set; }
    }

    public class ChartArea
    {
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }

    public class Legend
    {
        public string Title { get; set; }
        public StringAlignment Alignment { get; set; }
        public Docking Docking { get; set; } = Docking.Right;
    }

    public class LegendCollection : List<Legend>
    {
        /// <summary>
        /// The name is dropped: the library names the new legend with it, while this stub's Legend
        /// has no name at all.
        /// </summary>
        public Legend Add(string name)
        {
            Legend legenda = new Legend();
            Add(legenda);
            return legenda;
        }
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double YValue { get; set; }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }
    }

    public class Series
    {
        public SeriesChartType ChartType { get; set; }
        public string LegendText { get; set; }
        public bool IsVisibleInLegend { get; set; } = true;
        public List<DataPoint> Points { get; } = new List<DataPoint>();
    }

    public class SeriesCollection : List<Series>
    {
        public Series Add(string name)
        {
            Series serie = new Series { LegendText = name };
            Add(serie);
            return serie;
        }
    }

    public class Chart : IDisposable
    {
        /// <summary>
        /// Series colors come from this fixed five-color cycle by series index, not from the
        /// library's palette.
        /// </summary>
        private static readonly Color[] cores = { Color.RoyalBlue, Color.OrangeRed, Color.ForestGreen, Color.DarkOrange, Color.MediumPurple };

        public TitleCollection Titles { get; } = new TitleCollection();
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public LegendCollection Legends { get; } = new LegendCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public int Width { get; set; } = 300;
        public int Height { get; set; } = 300;
        public bool Visible { get; set; }

        // Os pontos já são dados diretamente às séries: não há fonte de dados a ligar
        public void DataBind()
        {
        }

        // Nada nativo fica com o gráfico: SaveImage já libera a imagem e o Graphics que usa
        public void Dispose()
        {
        }

        public void SaveImage(string imagePath, ChartImageFormat format)
        {
            using (Bitmap imagem = new Bitmap(Width, Height))
            using (Graphics g = Graphics.FromImage(imagem))
            using (Font fonte = new Font(FontFamily.GenericSansSerif, 9))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                RectangleF area = new RectangleF(5, 5, Width - 10, Height - 10);

                foreach (Title titulo in Titles)
                {
                    SizeF tamanho = g.MeasureString(titulo.Text, titulo.Font);
                    g.DrawString(titulo.Text, titulo.Font, Brushes.Black, area.Left + (area.Width - tamanho.Width) / 2, area.Top);
                    area.Y += tamanho.Height + 5;
                    area.Height -= tamanho.Height + 5;
                }

                foreach (Legend legenda in Legends)
                    area = DesenharLegenda(g, legenda, area, fonte);

                // Only the first chart area is drawn, whereas the library draws every area in
                // ChartAreas.
                if (ChartAreas.Count > 0)
                    DesenharArea(g, ChartAreas[0], area, fonte);

                // The format argument is ignored and the file is always PNG, whereas the library
                // writes the format it is given.
                imagem.Save(imagePath, ImageFormat.Png);
            }
        }

        // Desenha a legenda no lado dado por Docking e devolve o espaço que sobra para o gráfico
        private RectangleF DesenharLegenda(Graphics g, Legend legenda, RectangleF area, Font fonte)
        {
            List<Series> itens = Series.FindAll(s => s.IsVisibleInLegend);
            float linha = fonte.GetHeight(g) + 4;
            float largura = g.MeasureString(legenda.Title ?? "", fonte).Width;
            foreach (Series serie in itens)
                largura = Math.Max(largura, g.MeasureString(serie.LegendText, fonte).Width + 30);
            largura += 10;
            float altura = linha * (itens.Count + 1) + 6;

            bool lateral = legenda.Docking == Docking.Left || legenda.Docking == Docking.Right;
            float livre = lateral ? area.Height - altura : area.Width - largura;
            float deslocamento = legenda.Alignment == StringAlignment.Near ? 0 : legenda.Alignment == StringAlignment.Center ? livre / 2 : livre;
            float x = legenda.Docking == Docking.Right ? area.Right - largura : legenda.Docking == Docking.Left ? area.Left : area.Left + deslocamento;
            float y = legenda.Docking == Docking.Bottom ? area.Bottom - altura : legenda.Docking == Docking.Top ? area.Top : area.Top + deslocamento;

            g.DrawRectangle(Pens.Gray, x, y, largura, altura);
            g.DrawString(legenda.Title, fonte, Brushes.Black, x + 5, y + 3);
            for (int i = 0; i < itens.Count; i++)
            {
                float yItem = y + 3 + linha * (i + 1);
                using (Pen caneta = new Pen(cores[Series.IndexOf(itens[i]) % cores.Length], 3))
                    g.DrawLine(caneta, x + 5, yItem + linha / 2, x + 25, yItem + linha / 2);
                g.DrawString(itens[i].LegendText, fonte, Brushes.Black, x + 30, yItem);
            }

            if (legenda.Docking == Docking.Right)
                area.Width -= largura + 10;
            else if (legenda.Docking == Docking.Left)
            {
                area.X += largura + 10;
                area.Width -= largura + 10;
            }
            else if (legenda.Docking == Docking.Top)
            {
                area.Y += altura + 10;
                area.Height -= altura + 10;
            }
            else
                area.Height -= altura + 10;
            return area;
        }

        private void DesenharArea(Graphics g, ChartArea areaGrafico, RectangleF area, Font fonte)
        {
            double[] limitesX = Limites(areaGrafico.AxisX, Series.SelectMany(s => s.Points).Select(p => p.XValue));
            double[] limitesY = Limites(areaGrafico.AxisY, Series.SelectMany(s => s.Points).Select(p => p.YValue));
            List<double> marcasX = Marcas(areaGrafico.AxisX, limitesX);
            List<double> marcasY = Marcas(areaGrafico.AxisY, limitesY);

            float alturaTexto = fonte.GetHeight(g);
            float tituloX = areaGrafico.AxisX.Title == null ? 0 : areaGrafico.AxisX.TitleFont.GetHeight(g) + 5;
            float tituloY = areaGrafico.AxisY.Title == null ? 0 : areaGrafico.AxisY.TitleFont.GetHeight(g) + 5;
            float rotulosY = 0;
            foreach (double marca in marcasY)
                rotulosY = Math.Max(rotulosY, g.MeasureString(Rotulo(areaGrafico.AxisY, marca), fonte).Width);

            RectangleF grafico = RectangleF.FromLTRB(area.Left + tituloY + rotulosY + 8, area.Top + alturaTexto / 2,
                area.Right - 10, area.Bottom - tituloX - alturaTexto - 8);
            Func<double, float> pixelX = v => Pixel(grafico.Left + (v - limitesX[0]) / (limitesX[1] - limitesX[0]) * grafico.Width, grafico.Left);
            Func<double, float> pixelY = v => Pixel(grafico.Bottom - (v - limitesY[0]) / (limitesY[1] - limitesY[0]) * grafico.Height, grafico.Top);

            // Marcas e rótulos dos eixos; um rótulo que cobriria o anterior não é escrito
            float fimRotulo = float.MinValue;
            foreach (double marca in marcasX)
            {
                float px = pixelX(marca);
                g.DrawLine(Pens.LightGray, px, grafico.Top, px, grafico.Bottom);
                string rotulo = Rotulo(areaGrafico.AxisX, marca);
                float largura = g.MeasureString(rotulo, fonte).Width;
                if (px - largura / 2 > fimRotulo + 4)
                {
                    g.DrawString(rotulo, fonte, Brushes.Black, px - largura / 2, grafico.Bottom + 4);
                    fimRotulo = px + largura / 2;
                }
            }
            fimRotulo = float.MaxValue;
            foreach (double marca in marcasY)
            {
                float py = pixelY(marca);
                g.DrawLine(Pens.LightGray, grafico.Left, py, grafico.Right, py);
                if (py + alturaTexto / 2 < fimRotulo)
                {
                    string rotulo = Rotulo(areaGrafico.AxisY, marca);
                    g.DrawString(rotulo, fonte, Brushes.Black, grafico.Left - 4 - g.MeasureString(rotulo, fonte).Width, py - alturaTexto / 2);
                    fimRotulo = py - alturaTexto / 2;
                }
            }
            g.DrawRectangle(Pens.Black, grafico.X, grafico.Y, grafico.Width, grafico.Height);

            if (areaGrafico.AxisX.Title != null)
            {
                SizeF tamanho = g.MeasureString(areaGrafico.AxisX.Title, areaGrafico.AxisX.TitleFont);
                g.DrawString(areaGrafico.AxisX.Title, areaGrafico.AxisX.TitleFont, Brushes.Black, grafico.Left + (grafico.Width - tamanho.Width) / 2, area.Bottom - tamanho.Height);
            }
            if (areaGrafico.AxisY.Title != null)
            {
                SizeF tamanho = g.MeasureString(areaGrafico.AxisY.Title, areaGrafico.AxisY.TitleFont);
                g.TranslateTransform(area.Left, grafico.Top + (grafico.Height + tamanho.Width) / 2);
                g.RotateTransform(-90);
                g.DrawString(areaGrafico.AxisY.Title, areaGrafico.AxisY.TitleFont, Brushes.Black, 0, 0);
                g.ResetTransform();
            }

            // Cada série é uma linha na sua cor; o que sai dos limites dos eixos é recortado
            g.SetClip(grafico);
            // ChartType is never read: every series becomes a line here, whereas the library draws
            // each series by its chart type.
            for (int i = 0; i < Series.Count; i++)
            {
                PointF[] pontos = Series[i].Points
                    .Select(p => new double[] { Valor(areaGrafico.AxisX, p.XValue), Valor(areaGrafico.AxisY, p.YValue) })
                    .Where(p => Finito(p[0]) && Finito(p[1]))
                    .Select(p => new PointF(pixelX(p[0]), pixelY(p[1]))).ToArray();
                using (Pen caneta = new Pen(cores[i % cores.Length], 2))
                {
                    if (pontos.Length > 1)
                        g.DrawLines(caneta, pontos);
                    else if (pontos.Length == 1)
                        g.DrawEllipse(caneta, pontos[0].X - 2, pontos[0].Y - 2, 4, 4);
                }
            }
            g.ResetClip();
        }

        // Limites do eixo na escala desenhada (log10 no eixo logarítmico)
        private static double[] Limites(Axis eixo, IEnumerable<double> valores)
        {
            List<double> validos = valores.Select(v => Valor(eixo, v)).Where(Finito).ToList();
            double minimo = double.IsNaN(eixo.Minimum) ? (validos.Count > 0 ? validos.Min() : 0) : Valor(eixo, eixo.Minimum);
            double maximo = double.IsNaN(eixo.Maximum) ? (validos.Count > 0 ? validos.Max() : minimo + 1) : Valor(eixo, eixo.Maximum);
            if (!(maximo > minimo))
                maximo = minimo + 1;
            return new double[] { minimo, maximo };
        }

        // Marcas a cada Interval, ou num passo de 1, 2 ou 5 vezes uma potência de 10 que dê poucas marcas
        private static List<double> Marcas(Axis eixo, double[] limites)
        {
            double passo = eixo.Interval;
            if (!(passo > 0))
            {
                double bruto = (limites[1] - limites[0]) / 8;
                passo = Math.Pow(10, Math.Floor(Math.Log10(bruto)));
                passo *= bruto / passo >= 5 ? 5 : bruto / passo >= 2 ? 2 : 1;
                if (eixo.IsLogarithmic)
                    passo = Math.Max(1, Math.Round(passo));
            }
            List<double> marcas = new List<double>();
            double inicio = Math.Ceiling(limites[0] / passo - 1e-9) * passo;
            for (int k = 0; inicio + k * passo <= limites[1] + passo * 1e-9; k++)
                marcas.Add(inicio + k * passo);
            return marcas;
        }

        private static string Rotulo(Axis eixo, double marca)
        {
            return (eixo.IsLogarithmic ? Math.Pow(10, marca) : marca).ToString("G6");
        }

        private static double Valor(Axis eixo, double v)
        {
            return eixo.IsLogarithmic ? (v > 0 ? Math.Log10(v) : double.NaN) : v;
        }

        private static bool Finito(double v)
        {
            return !double.IsNaN(v) && !double.IsInfinity(v);
        }

        // Coordenadas muito longe da imagem são trazidas para perto, onde o recorte ainda as esconde
        private static float Pixel(double v, float borda)
        {
            return (float)Math.Max(borda - 1e5, Math.Min(borda + 1e5, v));
        }
    }
}
