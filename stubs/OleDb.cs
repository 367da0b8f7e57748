// Stand-in (stub) do provedor OLE DB Microsoft.ACE.OLEDB.12.0, que só existe no Windows e que o
// System.Data.OleDb do Mono não implementa. Compilado só fora do Windows, com os membros que
// LeituraPlanilha chama: abre a planilha .xlsx do "Data Source" e lê a aba pedida em
// "select * from [ABA$]" com o ExcelDataReader. Células numéricas vêm como double, como no ACE.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private string caminho;
        private Stream arquivo;
        internal bool cabecalho;
        internal IExcelDataReader leitor;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder propriedades = new DbConnectionStringBuilder();
            propriedades.ConnectionString = connectionString;
            caminho = (string)propriedades["Data Source"];
            object extendidas;
            // Como no ACE, sem HDR=NO a primeira linha da aba dá os nomes das colunas
            cabecalho = !(propriedades.TryGetValue("Extended Properties", out extendidas)
                && Regex.IsMatch((string)extendidas, @"HDR\s*=\s*NO", RegexOptions.IgnoreCase));
        }

        public void Open()
        {
            arquivo = File.OpenRead(caminho);
            leitor = ExcelReaderFactory.CreateOpenXmlReader(arquivo);
        }

        public void Close()
        {
            if (leitor != null)
                leitor.Dispose();
            if (arquivo != null)
                arquivo.Dispose();
            leitor = null;
            arquivo = null;
        }
    }

    public class OleDbDataAdapter
    {
        private string comando;
        private OleDbConnection conexao;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection connection)
        {
            comando = selectCommandText;
            conexao = connection;
        }

        public int Fill(DataSet dataSet)
        {
            string aba = Regex.Match(comando, @"\[(.*)\$\]").Groups[1].Value;
            IExcelDataReader leitor = conexao.leitor;
            leitor.Reset();
            while (!string.Equals(leitor.Name, aba, StringComparison.OrdinalIgnoreCase))
            {
                if (!leitor.NextResult())
                    throw new InvalidOperationException("A aba '" + aba + "' não existe na planilha.");
            }

            DataTable tabela = new DataTable(aba);
            bool cabecalho = conexao.cabecalho;
            while (leitor.Read())
            {
                while (tabela.Columns.Count < leitor.FieldCount)
                {
                    object nome = cabecalho ? leitor.GetValue(tabela.Columns.Count) : null;
                    tabela.Columns.Add(nome != null ? nome.ToString() : "F" + (tabela.Columns.Count + 1), typeof(object));
                }
                if (cabecalho)
                {
                    cabecalho = false;
                    continue;
                }

                DataRow linha = tabela.NewRow();
                for (int i = 0; i < leitor.FieldCount; i++)
                    linha[i] = leitor.GetValue(i) ?? DBNull.Value;
                tabela.Rows.Add(linha);
            }
            dataSet.Tables.Add(tabela);
            return tabela.Rows.Count;
        }
    }
}
