/*
 * Writes the .xlsx sheets the reader and optimizer tests read by zipping a hand-built
 * SpreadsheetML package, and runs actions inside a fresh temporary working folder. The large
 * Arquivo1 sheet is built once on first use, shared by every test in the process and deleted at
 * process exit; Escrever makes any other sheet on demand. Every sheet gets the same five-name
 * header row whatever the width of its data rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

// Os testes mudam a pasta de trabalho do processo: nenhum corre ao mesmo tempo que outro
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeriesTemporais.Tests
{
    /// <summary>
    /// Escreve pastas de trabalho .xlsx mínimas (aba TODOS, a primeira linha com os nomes das
    /// colunas, as outras com números) para os leitores do programa.
    /// </summary>
    static class Planilha
    {
        /// <summary>
        /// Lazy defers the slow build to the first test that reads Arquivo1 and then hands back the
        /// same path.
        /// </summary>
        static readonly Lazy<string> arquivo1 = new Lazy<string>(CriarArquivo1);

        /// <summary>
        /// Arquivo 1: 65568 linhas antes dos dados; depois 40 grupos de 6 linhas, com vento médio
        /// 3 + g / 4 e potência média 0,05 * vento^3 (em kW), e potência 0,4 MW nos grupos g % 5 == 4.
        /// </summary>
        public static string Arquivo1
        {
            get { return arquivo1.Value; }
        }

        public static double Potencia(double vento)
        {
            return 0.05 * Math.Pow(vento, 3);
        }

        static string CriarArquivo1()
        {
            // These all-zero rows come right after the header, so the first data row is sheet row
            // 65570.
            List<double[]> linhas = Enumerable.Range(0, 65568).Select(i => new double[5]).ToList();
            for (int g = 0; g < 40; g++)
            {
                double vento = 3 + g / 4.0;
                // Groups g = 4, 9, …, 39, eight in all, get a flat 0.4 instead of the cubic value.
                double potencia = g % 5 == 4 ? 0.4 : Potencia(vento);
                for (int l = 0; l < 6; l++)
                {
                    // Offsets alternate +100 and −100 over six rows and cancel in the mean; for g
                    // = 0 the wind cells read 3100, 2900, 3100 … and average 3000.
                    double desvio = l % 2 == 0 ? 100 : -100;
                    linhas.Add(new double[] { l, vento * 1000 + desvio, 0, 0, potencia * 1000 - desvio });
                }
            }
            string caminho = Path.Combine(Path.GetTempPath(), "Dados_1-" + Guid.NewGuid() + ".xlsx");
            Escrever(caminho, linhas);
            // The file is read by many tests, so it is removed only when the process ends.
            AppDomain.CurrentDomain.ProcessExit += (origem, evento) => File.Delete(caminho);
            return caminho;
        }

        /// <summary>
        /// Executa a ação com uma pasta temporária nova como pasta de trabalho e devolve a pasta.
        /// </summary>
        public static string NaPastaTemporaria(Action acao)
        {
            // The folder is returned rather than deleted so the caller can read what the action
            // wrote and delete it afterwards; the old working folder is restored even if the
            // action throws.
            string pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string anterior = Environment.CurrentDirectory;
            Directory.CreateDirectory(pasta);
            Environment.CurrentDirectory = pasta;
            try
            {
                acao();
            }
            finally
            {
                Environment.CurrentDirectory = anterior;
            }
            return pasta;
        }

        public static void Escrever(string caminho, IEnumerable<double[]> linhas)
        {
            // Header cells are inline strings, so the package needs no shared-strings part.
            StringBuilder folha = new StringBuilder("<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData><row>");
            foreach (string coluna in new[] { "Tempo", "Vento", "Temperatura", "Potencia", "Potencia kW" })
                folha.Append("<c t=\"inlineStr\"><is><t>" + coluna + "</t></is></c>");
            folha.Append("</row>");
            // The round-trip format with the invariant culture writes each double so it reads back
            // exactly, with a dot as decimal separator whatever the machine's culture.
            foreach (double[] linha in linhas)
                folha.Append("<row>" + string.Concat(linha.Select(v => "<c><v>" + v.ToString("R", CultureInfo.InvariantCulture) + "</v></c>")) + "</row>");
            folha.Append("</sheetData></worksheet>");

            string relacoes = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
            Dictionary<string, string> partes = new Dictionary<string, string>
            {
                { "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
                { "_rels/.rels", relacoes + "officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
                { "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"TODOS\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
                { "xl/_rels/workbook.xml.rels", relacoes + "worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
                { "xl/worksheets/sheet1.xml", folha.ToString() }
            };
            // Disposing the archive writes the zip's central directory, so the file is complete
            // only once this block ends.
            using (ZipArchive zip = new ZipArchive(File.Create(caminho), ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> parte in partes)
                {
                    // Each entry stream is closed before the next entry is created, since a
                    // ZipArchive in Create mode allows only one open entry at a time.
                    using (StreamWriter escritor = new StreamWriter(zip.CreateEntry(parte.Key).Open()))
                        escritor.Write(parte.Value);
                }
            }
        }
    }
}
