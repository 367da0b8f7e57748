/*
 * Scores candidate coefficient vectors for a polynomial that predicts power from wind speed, and
 * from temperature too when the data come from file 2. The constructor takes the training and test
 * rows and the file number from a LeituraPlanilha. The optimizers repeatedly call
 * calcularValorFuncaoObjetivo on training rows and minimize the result. Once the best vector is
 * known, calcularErro replays it on the test rows, fills the public lists and returns seven
 * indicators.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;


namespace SeriesTemporais
{
    public class FuncaoObjetivo
    {
        /// <summary>
        /// Shared search bounds: the ABC, ACO and PSO constructors copy min and max into their own
        /// minX and maxX, so every coordinate they generate stays in [-25, 25].
        /// </summary>
        public double min;
        public double max;
        private List<List<double>> valoresTreinamentoSerieTemporal;
        private List<List<double>> valoresTesteSerieTemporal;
        public List<double> valoresReais;
        public List<double> valoresPrevistos;
        public List<double> erros;
        /// <summary>
        /// Selects the row layout: 1 and 3 mean [wind, power] rows, and 2 means [wind, temperature,
        /// power] rows; any other value matches no branch below.
        /// </summary>
        public int arquivoDados;

        public FuncaoObjetivo(LeituraPlanilha leituraPlanilha)
        {
            min = -25;
            max = 25;
            arquivoDados = leituraPlanilha.arquivoDados;
            valoresTreinamentoSerieTemporal = leituraPlanilha.valoresTreinamentoSerieTemporal;
            valoresTesteSerieTemporal = leituraPlanilha.valoresTesteSerieTemporal;
        }

        //Metodo para calcular o valor previsto
        private double calcularValorPrevisto(double[] posicao, double vento, double? temperatura = null)
        {
            // The first four coordinates form a cubic in wind speed, so vectors need at least four
            // dimensions, and six for file 2.
            double a1 = posicao[0];
            double b1 = posicao[1];
            double c1 = posicao[2];
            double d1 = posicao[3];

            // Caso do ARQUIVO 2
            if (temperatura.HasValue)
            {
                double b2 = posicao[4];
                double c2 = posicao[5];

                // Example: posicao [1, 2, 0, 0, 0.5, 0], vento 3 and temperatura 4 give 1 + 6 + 0
                // + 0 + 2 + 0 = 9.
                return a1 + b1 * vento + c1 * Math.Pow(vento, 2) + d1 * Math.Pow(vento, 3)
                    + b2 * temperatura.Value + c2 * Math.Pow(temperatura.Value, 2);
            }
            // Caso do ARQUIVO 1 e 3
            else
            {
                return a1 + b1 * vento + c1 * Math.Pow(vento, 2) + d1 * Math.Pow(vento, 3);
            }
        }

        //Metodo para calcular o valor da função objetivo
        public double calcularValorFuncaoObjetivo(double[] posicao)
        {
            // The cost is the sum of absolute errors over all training rows, so lower is better.
            // Example: row errors 0.5 and -1.5 give 2.0. With an unmatched file number or no rows
            // it stays 0.
            double erroTotal = 0; // Variável para armazenar o erro total
            int totalTreinamento = valoresTreinamentoSerieTemporal.Count;

            for (int i = 0; i < totalTreinamento; i++)
            {
                // temperatura is set only on the file 2 branch; the file 1 and 3 branch omits it,
                // so calcularValorPrevisto takes the wind-only formula.
                double vento, temperatura = 0, valorReal, valorPrevisto;

                // Caso do ARQUIVO 1  e ARQUIVO 3
                if (this.arquivoDados == 1 || this.arquivoDados == 3)
                {
                    vento = valoresTreinamentoSerieTemporal[i][0];
                    valorReal = valoresTreinamentoSerieTemporal[i][1];
                    valorPrevisto = calcularValorPrevisto(posicao, vento);
                    erroTotal += Math.Abs(valorPrevisto - valorReal); // Calcular o erro absoluto
                }
                else if (this.arquivoDados == 2)
                {
                    vento = valoresTreinamentoSerieTemporal[i][0];
                    temperatura = valoresTreinamentoSerieTemporal[i][1];
                    valorReal = valoresTreinamentoSerieTemporal[i][2];
                    valorPrevisto = calcularValorPrevisto(posicao, vento, temperatura);
                    erroTotal += Math.Abs(valorPrevisto - valorReal); // Calcular o erro absoluto
                }


            }

            return erroTotal; // Retorna o erro total
        }

        //calcular os indicadores (com base no teste)
        public double[] calcularErro(double[] melhorPosicao)
        {
            // The three lists are replaced on every call, so they only hold data from the latest
            // evaluation. Callers reading them must call this method first.
            valoresReais = new List<double>();
            valoresPrevistos = new List<double>();
            erros = new List<double>();

            int total = valoresTesteSerieTemporal.Count;

            for (int i = 0; i < total; i++)
            {
                double valorReal, valorPrevisto;
                // Caso do ARQUIVO 1  e ARQUIVO 3
                if (this.arquivoDados == 1 || this.arquivoDados == 3)
                {
                    double vento = valoresTesteSerieTemporal[i][0];
                    valorReal = valoresTesteSerieTemporal[i][1];
                    valoresReais.Add(valorReal);
                    valorPrevisto = calcularValorPrevisto(melhorPosicao, vento);
                    valoresPrevistos.Add(valorPrevisto);
                    // Errors are signed as predicted minus real; MSE squares them and MAE takes
                    // their absolute value, but MAPE keeps the ratio to each real value.
                    erros.Add(valorPrevisto - valorReal);
                }
                else if (this.arquivoDados == 2)
                {
                    double vento = valoresTesteSerieTemporal[i][0];
                    double temperatura = valoresTesteSerieTemporal[i][1];
                    valorReal = valoresTesteSerieTemporal[i][2];
                    valoresReais.Add(valorReal);
                    valorPrevisto = calcularValorPrevisto(melhorPosicao, vento, temperatura);
                    valoresPrevistos.Add(valorPrevisto);
                    erros.Add(valorPrevisto - valorReal);
                }
            }

            //Indicadores de erro retornados (na mesma ordem mostrada na tabela)
            double[] resultados = new double[7];

            resultados[0] = MSE(erros);
            resultados[1] = MAE(erros);
            resultados[2] = MAPE(valoresReais, erros);

            double mediaValoresReais = GetMedia(valoresReais);
            resultados[3] = R2(valoresReais, valoresPrevistos, mediaValoresReais);

            resultados[4] = POCID(valoresReais, valoresPrevistos);
            resultados[5] = UTHEIL(valoresReais, valoresPrevistos);
            resultados[6] = ARV(valoresReais, valoresPrevistos);

            return resultados;
        }

        #region Erros
        public double MSE(List<double> erros)
        {
            double soma = 0;
            foreach (var erro in erros)
            {
                soma += Math.Pow(erro, 2);
            }
            // Example: errors [1, -3] give (1 + 9) / 2 = 5; MAE on the same list gives (1 + 3) / 2
            // = 2.
            return soma / erros.Count;
        }

        public double MAE(List<double> erros)
        {
            double soma = 0;
            foreach (var erro in erros)
            {
                soma += Math.Abs(erro);
            }
            return soma / erros.Count;
        }

        public double MAPE(List<double> reais, List<double> erros)
        {
            double soma = 0;
            for (int i = 0; i < erros.Count; i++)
            {
                // Each term is the error as a percentage of its real value. Example: real 10 and
                // error -2 add 20.
                soma += Math.Abs(erros[i] / reais[i] * 100);
            }
            return soma / erros.Count;
        }

        public double R2(List<double> reais, List<double> previstos, double media)
        {
            double somaPrevista = 0;
            double somaMedia = 0;

            for (int i = 0; i < reais.Count; i++)
            {
                double prev = previstos[i];
                double real = reais[i];

                somaPrevista += Math.Pow(prev - real, 2);
                somaMedia += Math.Pow(real - media, 2);
            }


            // One minus residual over total squares around the mean: 1 is a perfect fit and 0
            // matches always predicting the mean.
            return 1.0 - (somaPrevista / somaMedia);
        }

        public double POCID(List<double> reais, List<double> previstos)
        {
            double diferenciaPadraoValores = 0;

            for (int i = 1; i < reais.Count; i++)
            {
                double prev = previstos[i];
                double prevAntigo = previstos[i - 1];

                double real = reais[i];
                double realAntigo = reais[i - 1];

                // The product is positive only when real and predicted move the same way between
                // consecutive rows; a flat step in either series adds nothing.
                var diferenca = (real - realAntigo) * (prev - prevAntigo);
                if (diferenca > 0)
                    diferenciaPadraoValores++;
            }

            // Example: reais [1, 2, 3] and previstos [1, 3, 2] give one matching step out of two,
            // then 100 * 1 / 3 ≈ 33.3, because the divisor is the row count.
            return 100 * diferenciaPadraoValores / reais.Count;
        }

        public double UTHEIL(List<double> reais, List<double> previstos)
        {
            double somaPrevistos = 0;
            double somaReais = 0;

            for (int i = 1; i < reais.Count; i++)
            {
                double prev = previstos[i];

                double real = reais[i];
                double realAntigo = reais[i - 1];

                // This is the ratio of the squared prediction error to the squared step between
                // consecutive real values, starting from the second row.
                somaReais += Math.Pow(real - prev, 2);
                somaPrevistos += Math.Pow(real - realAntigo, 2);
            }


            // Below 1 means the model beat predicting each value as the previous real one.
            return somaReais / somaPrevistos;
        }

        public double ARV(List<double> reais, List<double> previstos)
        {
            double somaPrevista = 0;
            double somaReais = 0;
            double media = GetMedia(reais);

            for (int i = 0; i < reais.Count; i++)
            {
                double prev = previstos[i];
                double real = reais[i];

                somaPrevista += Math.Pow(prev - real, 2);
                somaReais += Math.Pow(prev - media, 2);
            }

            // The squared-error ratio is divided again by the number of rows.
            return (somaPrevista / somaReais) / reais.Count;
        }

        public double GetMedia(List<double> valores)
        {
            double soma = 0;
            foreach (var valor in valores)
            {
                soma += valor;
            }
            return soma / valores.Count;
        }
        #endregion
    }
}
