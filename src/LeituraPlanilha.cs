using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace SeriesTemporais
{
    public class LeituraPlanilha
    {
        public List<List<double>> valoresTreinamentoSerieTemporal;
        public List<List<double>> valoresTesteSerieTemporal;
        public int arquivoDados;

        // caminho -> caminho do arquivo; arquivoDados -> numero do arquivo de dados lido
        public LeituraPlanilha(string caminho, int arquivoDados)
        {
            this.arquivoDados = arquivoDados;
            this.valoresTreinamentoSerieTemporal = new List<List<double>>();
            this.valoresTesteSerieTemporal = new List<List<double>>();
            // Connect string. Note: Excel 12.0 refers to Excel 2007.
            string connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + caminho +
                ";Extended Properties='Excel 12.0 Xml;HDR=YES';";

            // Command.
            OleDbConnection conn = new OleDbConnection(connectionString);
            // HDR=YES makes the first sheet row the column names, so data rows start at index 0.
            OleDbDataAdapter a = new OleDbDataAdapter("select * from [TODOS$]", conn);
            DataSet ds = new DataSet();

            try
            {
                conn.Open();
                a.Fill(ds);
                var retorno = ds.Tables[0];

                //Separar os dados em grupo de treinamento e teste
                if (this.arquivoDados == 1 || this.arquivoDados == 3)
                {
                    //Dia em que vai ser iniciada a população
                    int k = 6;
                    int j = 65568;

                    //Numero de linhas disponiveis na tabela dos arquivos
                    int totalRegistros = retorno.Rows.Count;

                    // 6 / k is integer division. With k = 6 the factor is 1, but k = 4 would also
                    // give 1 and k = 12 would give 0.
                    int maxRegistrosTreinamento = 7344 * (6 / k);
                    int maxRegistrosAvaliacao = 1416 * (6 / k);
                    int contadorRegistrosTreinamento = 0;
                    int contadorRegistrosAvaliacao = 0;

                    // Rows before index j are skipped. Each sample is the mean of k consecutive
                    // rows, with columns 1 and 4 each divided by 1000; a last group of fewer than
                    // k rows is left out.
                    for (int i = j; i + k <= totalRegistros; i += k)
                    {
                        double vento = 0;
                        double potencia = 0;

                        for (int l = i; l < i + k; l++)
                        {
                            DataRow row = retorno.Rows[l];
                            // The casts require the cells to come back as double. Any other cell
                            // type throws, and the error is logged below.
                            vento += (double)row[1] / 1000;
                            potencia += (double)row[4] / 1000;
                        }

                        vento /= k;
                        potencia /= k;

                        // Se estiver dentro da faixa dos grupos de treinamento
                        if (contadorRegistrosTreinamento < maxRegistrosTreinamento)
                        {
                            // Groups with a mean power below 1 are dropped and not counted, so the
                            // limits count accepted groups, not rows read.
                            if (potencia >= 1)
                            {
                                List<double> valores = new List<double>();
                                valores.Add(vento);
                                valores.Add(potencia);
                                this.valoresTreinamentoSerieTemporal.Add(valores);
                                contadorRegistrosTreinamento++;
                            }
                        }
                        // Se estiver dentro da faixa dos grupos de teste
                        else if (contadorRegistrosAvaliacao < maxRegistrosAvaliacao)
                        {
                            if (potencia >= 1)
                            {
                                List<double> valores = new List<double>();
                                valores.Add(vento);
                                valores.Add(potencia);
                                this.valoresTesteSerieTemporal.Add(valores);
                                contadorRegistrosAvaliacao++;
                            }
                        }
                        // Caso contrario é considerado Overflow (não deveria cair aqui)
                        else
                        {
                            break;
                        }
                    }
                }

                //Caso esteja lendo o ARQUIVO 2
                else if (this.arquivoDados == 2)
                {
                    //Numero de linhas disponiveis na tabela dos arquivos
                    int totalRegistros = retorno.Rows.Count;

                    //Dividir o arquivo entre população de treinamento (83%) e teste(17%)
                    int maxRegistrosTreinamento = totalRegistros * 5 / 6;
                    // Example: 600 rows give a training limit of 500 and a test limit of 100.
                    // Because rows below 1 are skipped, the test set can end up smaller than its
                    // limit.
                    int maxRegistrosAvaliacao = totalRegistros - maxRegistrosTreinamento;
                    int contadorRegistrosTreinamento = 0;
                    int contadorRegistrosAvaliacao = 0;

                    for (int i = 0; i < totalRegistros; i++)
                    {
                        DataRow row = retorno.Rows[i];
                        double windSpeed = (double)row[1];
                        double temperature = (double)row[2];
                        double powerGeneration = (double)row[3];

                        // Se estiver dentro da faixa dos grupos de treinamento
                        if (contadorRegistrosTreinamento < maxRegistrosTreinamento)
                        {
                            if (powerGeneration >= 1)
                            {
                                List<double> valores = new List<double>();
                                valores.Add(windSpeed);
                                valores.Add(temperature);
                                valores.Add(powerGeneration);
                                this.valoresTreinamentoSerieTemporal.Add(valores);
                                contadorRegistrosTreinamento++;
                            }
                        }
                        // Se estiver dentro da faixa dos grupos de teste
                        else if (contadorRegistrosAvaliacao < maxRegistrosAvaliacao)
                        {
                            if (powerGeneration >= 1)
                            {
                                List<double> valores = new List<double>();
                                valores.Add(windSpeed);
                                valores.Add(temperature);
                                valores.Add(powerGeneration);
                                this.valoresTesteSerieTemporal.Add(valores);
                                contadorRegistrosAvaliacao++;
                            }
                        }
                        // Caso contrario é considerado Overflow (não deveria cair aqui)
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the error is only logged, and the lists keep whatever rows were added
                // before it.
                Console.WriteLine("Erro ao acessar os dados: " + ex.Message);
            }
            finally
            {
                // Closing in finally releases the connection on both the success and the error
                // paths.
                conn.Close();
            }
        }
    }
}
