/*
 * Benchmarks five optimizers on a wind-power forecasting objective, then writes text reports and
 * PNG charts. All the work happens inside the Projeto constructor, which Main triggers. It reads a
 * spreadsheet through LeituraPlanilha and wraps it in a single FuncaoObjetivo shared by every run.
 * For each algorithm it performs ten runs of 10000 iterations, timing each run and recording the
 * best position and the error measures. It also keeps the real and predicted series and the
 * convergence trace of the run with the lowest MAPE. After the five algorithm blocks,
 * GerarResultados writes the summary statistics and PlotarGraficoConvergencia draws the kept
 * traces.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting; 

namespace SeriesTemporais
{
    /// <summary>
    /// Its only state is arquivoDados, which picks the Dados_N.xlsx file to read, the dimension (4
    /// for files 1 and 3, 6 otherwise) and the Y-axis limits in both chart methods, so changing it
    /// changes all of these together.
    /// </summary>
    public class Projeto //Algoritmo básico não informado e com todos os parâmetros já definidos (Caso deseje alterar algum preencher abaixo)
    {
        // Parâmetros do Problema:
        int arquivoDados = 1;

        // Método Construtor da classe do Projeto
        public Projeto()
        {
            // Algoritmos começando na posição 0 do vetor
            string[] algoritmos = { "SACS", "CS", "HAP", "ACO", "PSO" };

            // The order here fixes the layout of every error array: GerarResultados labels
            // erro[a][r][j] with medidasErro[j], and index 2 ("MAPE") is the one every algorithm
            // block uses to choose its best run.
            string[] medidasErro = { "MSE", "MAE", "MAPE", "R2", "POCID", "UTHEIL", "ARV" };

            // This sizes the outer dimension of every result array, but the five blocks below
            // index those arrays with the literals 0 to 4, so a new name here needs a matching
            // block.
            int numeroAlgoritmos = algoritmos.Length;
            int numeroMedidasErro = medidasErro.Length;

            // With ten runs, the sample standard deviations in GerarResultados divide the squared
            // deviations by 9.
            int numeroExecucoes = 10; // Determina o número de vezes q o algoritmo básico pesquisado será executado
            int numeroSolucoes = 30; // Parametros ja definidos, determina o numero de soluções que o algoritmo básico pesquisado utilizará em sua otimização
            // With arquivoDados = 1 this gives 4, so each candidate solution has four
            // coefficients.
            int dimensao = (arquivoDados == 1 || arquivoDados == 3) ? 4 : 6;
            // This also fixes each run's convergence trace at 10000 entries and the last
            // convergence chart's X range.
            int maxIteracoes = 10000; // Parametro ja definido, determina o numero máximo de iterações do algoritmo básico pesquisado

            // Parâmetros of HAP
            int subColonias = 10;
            // k0 and k1 bound the linear schedule passed to WPSO: k starts at k1 and falls toward
            // k0.
            double k0 = 0.2;
            double k1 = 1.2;
            // This is the midpoint of k0 and k1: (1.2 + 0.2) / 2 = 0.7.
            double k2 = (k1 + k0) / 2.0;
            // c1 and c2 go unchanged to every WPSO constructor, both in the HAP block and in the
            // PSO block.
            double c1 = 2.0;
            double c2 = 2.0;

            // Parametros do ACO
            int maxNumeroIteracoesEvaporar0Divisao = (int)Math.Sqrt(maxIteracoes); // Número de iterações do algoritmo quando não será mais realizado a diminuição do parametro de evaporacao por divisão, se for fixo ign

            // This is the lowest MAPE over all algorithms, used as the reference in the PD column.
            // Starting at MaxValue lets the first algorithm's finite result replace it.
            double melhorMAPE = double.MaxValue;

            // Leitura de planilha para dados de vento
            string caminho = "D:\\UsuarioExemplo\\Projetos_Visual_Studio_2012\\SeriesTemporais\\SeriesTemporais\\Files\\Dados_" + arquivoDados + ".xlsx";

            // Only the test-series count is read here; everything else in LeituraPlanilha reaches
            // the optimizers through FuncaoObjetivo.
            LeituraPlanilha lp = new LeituraPlanilha(caminho, arquivoDados);

            // This count becomes the X-axis maximum of each full-length forecast chart.
            int numeroPadroesTeste = lp.valoresTesteSerieTemporal.Count;

            // Funcao objetivo do Problema
            FuncaoObjetivo funcaoObjetivo = new FuncaoObjetivo(lp);

            // Inicializar parâmetros para questões de resultados
            double[][] valorObjetivo = new double[numeroAlgoritmos][];
            // erro[a][r] is the array that calcularErro returns for run r of algorithm a, indexed
            // in medidasErro order.
            double[][][] erro = new double[numeroAlgoritmos][][];
            // tempo holds wall-clock milliseconds per run, covering construction plus all
            // iterations but not the error evaluation.
            double[][] tempo = new double[numeroAlgoritmos][];
            // posicoes[a][r] stores the best position array of each run;
            // RegistrarMelhorPosicaoAlgoritmo also prints it as it is filled.
            double[][][] posicoes = new double[numeroAlgoritmos][][];
            // menoresMAPE keeps each algorithm's lowest MAPE. valorObjetivoParaMenorMAPE keeps the
            // fitness of that same run, which need not be the algorithm's lowest fitness.
            double[] menoresMAPE = new double[numeroAlgoritmos];
            double[] valorObjetivoParaMenorMAPE = new double[numeroAlgoritmos];
            // There is one trace per algorithm, replaced by the trace of whichever run improves
            // that algorithm's MAPE.
            List<List<double>> evolucao = new List<List<double>>();

            // This writer is opened once, shared by all five blocks, and closed only after the
            // last block.
            TextWriter txtMelhorPosicao = new StreamWriter(@"Melhor Posição.txt");

            // Each menoresMAPE entry starts at MaxValue, so the first run with a finite MAPE
            // always becomes the current best.
            for (int i = 0; i < numeroAlgoritmos; i++)
            {
                valorObjetivo[i] = new double[numeroExecucoes];
                erro[i] = new double[numeroExecucoes][];
                tempo[i] = new double[numeroExecucoes];
                posicoes[i] = new double[numeroExecucoes][];
                menoresMAPE[i] = double.MaxValue;
                evolucao.Add(new List<double>());
            }

            // SACS
            List<double> valoresReaisParaMenorMAPE = new List<double>();
            // Both lists stay empty until a run improves MAPE. The GetRange calls after the loop
            // need them filled with at least 240 values.
            List<double> valoresPrevistosParaMenorMAPE = new List<double>();
            // Each algorithm gets its own predictions file, with one line per run.
            TextWriter txtPrevisoes = new StreamWriter("Previsões " + algoritmos[0] + ".txt");
            for (int i = 0; i < numeroExecucoes; i++)
            {
                List<double> evolucaoExecucao = new List<double>();
                // A new Stopwatch per run keeps the timings independent of one another.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // A fresh SACS is built for every run, so no run starts from the previous run's
                // nests.
                SACS sacs = new SACS(numeroSolucoes, dimensao, maxIteracoes, funcaoObjetivo);
                for (int j = 0; j < maxIteracoes; j++)
                {
                    // SACS receives the iteration index j, unlike CuckooSearch, which is called
                    // without it.
                    sacs.iteracaoAlgoritmo(j);
                    // Recording the global best fitness after every iteration gives a
                    // non-increasing trace if the best is only ever replaced by a better nest.
                    evolucaoExecucao.Add(sacs.melhorNinhoGlobal.fitness);
                }
                sw.Stop();
                tempo[0][i] = sw.Elapsed.TotalMilliseconds;
                valorObjetivo[0][i] = sacs.melhorNinhoGlobal.fitness;
                posicoes[0][i] = sacs.melhorNinhoGlobal.posicao;
                // i + 1 labels the runs from 1 to 10 in the text file.
                RegistrarMelhorPosicaoAlgoritmo(txtMelhorPosicao, algoritmos[0], posicoes[0][i], i + 1);
                // Beyond returning the error measures, the code treats this call as the point
                // where funcaoObjetivo.valoresReais and valoresPrevistos describe this run's
                // position; they are read immediately below.
                erro[0][i] = funcaoObjetivo.calcularErro(posicoes[0][i]);

                // The strict comparison means that on a tie the earlier run is kept.
                if (erro[0][i][2] <  menoresMAPE[0])
                {
                    menoresMAPE[0] = erro[0][i][2];
                    valorObjetivoParaMenorMAPE[0] = valorObjetivo[0][i];
                    // Assignment shares the list objects held by funcaoObjetivo rather than
                    // copying their elements.
                    valoresReaisParaMenorMAPE = funcaoObjetivo.valoresReais;
                    valoresPrevistosParaMenorMAPE = funcaoObjetivo.valoresPrevistos;
                    evolucao[0] = evolucaoExecucao;
                }

                // Every run's predictions are written, not only the best run's. Each value is
                // followed by "; ", so rows end with a trailing separator.
                foreach (double valor in funcaoObjetivo.valoresPrevistos)
                {
                    txtPrevisoes.Write(valor + "; ");
                }

                txtPrevisoes.WriteLine();
            }
            txtPrevisoes.Close();

            // This folds SACS's best MAPE into the cross-algorithm reference used for PD.
            if (menoresMAPE[0] < melhorMAPE)
            {
                melhorMAPE = menoresMAPE[0];
            }

            // The full chart spans the whole test series; the calls after it plot leading windows
            // whose titles treat each point as one hour (24 points = "1 dia", 240 = "10 dias").
            PlotarGrafico(valoresReaisParaMenorMAPE, valoresPrevistosParaMenorMAPE, algoritmos[0], numeroPadroesTeste);
            // GetRange(0, n) throws ArgumentException if the kept list holds fewer than n values,
            // so the test series must have at least 240 points.
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 240), valoresPrevistosParaMenorMAPE.GetRange(0, 240), algoritmos[0] + " - 10 dias", 240);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 120), valoresPrevistosParaMenorMAPE.GetRange(0, 120), algoritmos[0] + " - 5 dias", 120);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 72), valoresPrevistosParaMenorMAPE.GetRange(0, 72), algoritmos[0] + " - 3 dias", 72);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 24), valoresPrevistosParaMenorMAPE.GetRange(0, 24), algoritmos[0] + " - 1 dia", 24);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 12), valoresPrevistosParaMenorMAPE.GetRange(0, 12), algoritmos[0] + " - 12 horas", 12);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 6), valoresPrevistosParaMenorMAPE.GetRange(0, 6), algoritmos[0] + " - 6 horas", 6);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 3), valoresPrevistosParaMenorMAPE.GetRange(0, 3), algoritmos[0] + " - 3 horas", 3);
            // A single-point window still produces a chart, with the X axis set from 0 to 1.
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 1), valoresPrevistosParaMenorMAPE.GetRange(0, 1), algoritmos[0] + " - 1 hora", 1);

            // CUCKOO SEARCH
            valoresReaisParaMenorMAPE = new List<double>();
            // The lists are reset so that charts for this algorithm can never show the previous
            // algorithm's series.
            valoresPrevistosParaMenorMAPE = new List<double>();
            // pa is passed only to CuckooSearch; it is the only algorithm-specific setting in this
            // block.
            double pa = 0.25;
            txtPrevisoes = new StreamWriter("Previsões " + algoritmos[1] + ".txt");
            for (int i = 0; i < numeroExecucoes; i++)
            {
                List<double> evolucaoExecucao = new List<double>();
                Stopwatch sw = new Stopwatch();
                sw.Start();
                CuckooSearch cs = new CuckooSearch(numeroSolucoes, dimensao, maxIteracoes, pa, funcaoObjetivo);
                for (int j = 0; j < maxIteracoes; j++)
                {
                    // Unlike SACS, each call here gets no iteration index.
                    cs.iteracaoAlgoritmo();
                    evolucaoExecucao.Add(cs.melhorNinhoGlobal.fitness);
                }
                sw.Stop();
                tempo[1][i] = sw.Elapsed.TotalMilliseconds;
                valorObjetivo[1][i] = cs.melhorNinhoGlobal.fitness;
                posicoes[1][i] = cs.melhorNinhoGlobal.posicao;
                RegistrarMelhorPosicaoAlgoritmo(txtMelhorPosicao, algoritmos[1], posicoes[1][i], i + 1);
                erro[1][i] = funcaoObjetivo.calcularErro(posicoes[1][i]);

                // MAPE (index 2) chooses the kept run here too, with ties kept from the earlier
                // run.
                if (erro[1][i][2] < menoresMAPE[1])
                {
                    menoresMAPE[1] = erro[1][i][2];
                    valorObjetivoParaMenorMAPE[1] = valorObjetivo[1][i];
                    valoresReaisParaMenorMAPE = funcaoObjetivo.valoresReais;
                    valoresPrevistosParaMenorMAPE = funcaoObjetivo.valoresPrevistos;
                    evolucao[1] = evolucaoExecucao;
                }

                foreach (double valor in funcaoObjetivo.valoresPrevistos)
                {
                    txtPrevisoes.Write(valor + "; ");
                }

                txtPrevisoes.WriteLine();
            }
            txtPrevisoes.Close();

            if (menoresMAPE[1] < melhorMAPE)
            {
                melhorMAPE = menoresMAPE[1];
            }

            // These charts repeat the SACS windows for Cuckoo Search's best-MAPE run.
            PlotarGrafico(valoresReaisParaMenorMAPE, valoresPrevistosParaMenorMAPE, algoritmos[1], numeroPadroesTeste);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 240), valoresPrevistosParaMenorMAPE.GetRange(0, 240), algoritmos[1] + " - 10 dias", 240);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 120), valoresPrevistosParaMenorMAPE.GetRange(0, 120), algoritmos[1] + " - 5 dias", 120);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 72), valoresPrevistosParaMenorMAPE.GetRange(0, 72), algoritmos[1] + " - 3 dias", 72);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 24), valoresPrevistosParaMenorMAPE.GetRange(0, 24), algoritmos[1] + " - 1 dia", 24);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 12), valoresPrevistosParaMenorMAPE.GetRange(0, 12), algoritmos[1] + " - 12 horas", 12);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 6), valoresPrevistosParaMenorMAPE.GetRange(0, 6), algoritmos[1] + " - 6 horas", 6);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 3), valoresPrevistosParaMenorMAPE.GetRange(0, 3), algoritmos[1] + " - 3 horas", 3);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 1), valoresPrevistosParaMenorMAPE.GetRange(0, 1), algoritmos[1] + " - 1 hora", 1);

            // HAP
            valoresReaisParaMenorMAPE = new List<double>();
            // The HAP block pairs an ACO and a WPSO that trade their best solution after
            // construction and after every iteration.
            valoresPrevistosParaMenorMAPE = new List<double>();
            txtPrevisoes = new StreamWriter("Previsões " + algoritmos[2] + ".txt");

            for (int i = 0; i < numeroExecucoes; i++)
            {
                List<double> evolucaoExecucao = new List<double>();
                Stopwatch sw = new Stopwatch();
                sw.Start();

                // The evaporation parameter restarts at 1.0 for every run, so the decay below
                // applies within a run only.
                double xi = 1.0;
                // Both optimizers are built from the same sizes and the same objective, so their
                // best positions share the dimension and can be copied into each other.
                ACO aco = new ACO(subColonias, numeroSolucoes, dimensao, maxIteracoes, funcaoObjetivo);
                WPSO pso = new WPSO(numeroSolucoes, dimensao, maxIteracoes, c1, c2, funcaoObjetivo);

                // This first exchange syncs the starting bests before any iteration. When the
                // costs are equal, neither side changes.
                if (aco.melhorCusto < pso.melhorCusto)
                {
                    // CopyTo writes into PSO's existing array, which must be at least as long as
                    // ACO's.
                    aco.melhorPosicao.CopyTo(pso.melhorPosicao, 0);
                    pso.melhorCusto = aco.melhorCusto;
                }
                else if (aco.melhorCusto > pso.melhorCusto)
                {
                    // When PSO is ahead, its best position and cost are handed to ACO through
                    // trocarMelhorSolucaoHAP.
                    aco.trocarMelhorSolucaoHAP(pso.melhorPosicao, pso.melhorCusto);
                }

                for (int j = 0; j < maxIteracoes; j++)
                {
                    // k falls by (1.2 - 0.2) / 10000 = 0.0001 per iteration: 1.2 at j = 0, 0.7 at
                    // j = 5000, 0.2001 at j = 9999.
                    double k = k1 - ((k1 - k0) / maxIteracoes) * j;
                    // ACO steps first, then PSO, and only then do they compare, so each iteration
                    // exchanges the result of both moves.
                    aco.iteracaoColonia(xi);
                    pso.iteracaoEnxame(k);

                    if (aco.melhorCusto < pso.melhorCusto)
                    {
                        aco.melhorPosicao.CopyTo(pso.melhorPosicao, 0);
                        pso.melhorCusto = aco.melhorCusto;
                    }
                    else if (aco.melhorCusto > pso.melhorCusto)
                    {
                        aco.trocarMelhorSolucaoHAP(pso.melhorPosicao, pso.melhorCusto);
                    }

                    // The trace and the reported result come from the ACO side, read after the
                    // exchange.
                    evolucaoExecucao.Add(aco.melhorCusto);

                    // With maxNumeroIteracoesEvaporar0Divisao = sqrt(10000) = 100, xi is cut at j
                    // = 100, 200, …, 9900. That is 99 cuts, leaving 0.9^99 ≈ 3e-5. The j > 0 test
                    // stops a cut at j = 0, where 0 % 100 is also 0.
                    if (j > 0 && j % maxNumeroIteracoesEvaporar0Divisao == 0)
                    {
                        xi = 0.9 * xi;
                    }
                }
                sw.Stop();
                tempo[2][i] = sw.Elapsed.TotalMilliseconds;
                // HAP's objective value and position are taken from aco.melhorCusto and
                // aco.melhorPosicao.
                valorObjetivo[2][i] = aco.melhorCusto;
                posicoes[2][i] = aco.melhorPosicao;
                RegistrarMelhorPosicaoAlgoritmo(txtMelhorPosicao, algoritmos[2], posicoes[2][i], i + 1);
                erro[2][i] = funcaoObjetivo.calcularErro(posicoes[2][i]);

                if (erro[2][i][2] < menoresMAPE[2])
                {
                    menoresMAPE[2] = erro[2][i][2];
                    valorObjetivoParaMenorMAPE[2] = valorObjetivo[2][i];
                    valoresReaisParaMenorMAPE = funcaoObjetivo.valoresReais;
                    valoresPrevistosParaMenorMAPE = funcaoObjetivo.valoresPrevistos;
                    evolucao[2] = evolucaoExecucao;
                }

                foreach (double valor in funcaoObjetivo.valoresPrevistos)
                {
                    txtPrevisoes.Write(valor + "; ");
                }

                txtPrevisoes.WriteLine();
            }
            txtPrevisoes.Close();

            if (menoresMAPE[2] < melhorMAPE)
            {
                melhorMAPE = menoresMAPE[2];
            }

            // These charts repeat the same windows for HAP's best-MAPE run.
            PlotarGrafico(valoresReaisParaMenorMAPE, valoresPrevistosParaMenorMAPE, algoritmos[2], numeroPadroesTeste);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 240), valoresPrevistosParaMenorMAPE.GetRange(0, 240), algoritmos[2] + " - 10 dias", 240);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 120), valoresPrevistosParaMenorMAPE.GetRange(0, 120), algoritmos[2] + " - 5 dias", 120);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 72), valoresPrevistosParaMenorMAPE.GetRange(0, 72), algoritmos[2] + " - 3 dias", 72);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 24), valoresPrevistosParaMenorMAPE.GetRange(0, 24), algoritmos[2] + " - 1 dia", 24);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 12), valoresPrevistosParaMenorMAPE.GetRange(0, 12), algoritmos[2] + " - 12 horas", 12);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 6), valoresPrevistosParaMenorMAPE.GetRange(0, 6), algoritmos[2] + " - 6 horas", 6);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 3), valoresPrevistosParaMenorMAPE.GetRange(0, 3), algoritmos[2] + " - 3 horas", 3);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 1), valoresPrevistosParaMenorMAPE.GetRange(0, 1), algoritmos[2] + " - 1 hora", 1);

            // ACO
            valoresReaisParaMenorMAPE = new List<double>();
            valoresPrevistosParaMenorMAPE = new List<double>();
            txtPrevisoes = new StreamWriter("Previsões " + algoritmos[3] + ".txt");
            for (int i = 0; i < numeroExecucoes; i++)
            {
                List<double> evolucaoExecucao = new List<double>();
                // This uses the same evaporation schedule as HAP: start at 1.0, multiply by 0.9
                // every 100 iterations after the first.
                double xi = 1.0; // Parametro de evaporacao inicial
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The ACO here runs alone, so its best never receives solutions from a swarm.
                ACO aco = new ACO(subColonias, numeroSolucoes, dimensao, maxIteracoes, funcaoObjetivo);
                for (int j = 0; j < maxIteracoes; j++)
                {
                    aco.iteracaoColonia(xi);
                    evolucaoExecucao.Add(aco.melhorCusto);

                    // The check comes after the iteration, so the cut at j = 100 first affects
                    // iteration 101.
                    if (j > 0 && j % maxNumeroIteracoesEvaporar0Divisao == 0)
                    {
                        xi = 0.9 * xi;
                    }
                }
                sw.Stop();
                tempo[3][i] = sw.Elapsed.TotalMilliseconds;
                valorObjetivo[3][i] = aco.melhorCusto;
                posicoes[3][i] = aco.melhorPosicao;
                RegistrarMelhorPosicaoAlgoritmo(txtMelhorPosicao, algoritmos[3], posicoes[3][i], i + 1);
                erro[3][i] = funcaoObjetivo.calcularErro(posicoes[3][i]);

                if (erro[3][i][2] < menoresMAPE[3])
                {
                    menoresMAPE[3] = erro[3][i][2];
                    valorObjetivoParaMenorMAPE[3] = valorObjetivo[3][i];
                    valoresReaisParaMenorMAPE = funcaoObjetivo.valoresReais;
                    valoresPrevistosParaMenorMAPE = funcaoObjetivo.valoresPrevistos;
                    evolucao[3] = evolucaoExecucao;
                }

                foreach (double valor in funcaoObjetivo.valoresPrevistos)
                {
                    txtPrevisoes.Write(valor + "; ");
                }

                txtPrevisoes.WriteLine();
            }
            txtPrevisoes.Close();

            if (menoresMAPE[3] < melhorMAPE)
            {
                melhorMAPE = menoresMAPE[3];
            }

            // These charts repeat the same windows for ACO's best-MAPE run.
            PlotarGrafico(valoresReaisParaMenorMAPE, valoresPrevistosParaMenorMAPE, algoritmos[3], numeroPadroesTeste);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 240), valoresPrevistosParaMenorMAPE.GetRange(0, 240), algoritmos[3] + " - 10 dias", 240);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 120), valoresPrevistosParaMenorMAPE.GetRange(0, 120), algoritmos[3] + " - 5 dias", 120);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 72), valoresPrevistosParaMenorMAPE.GetRange(0, 72), algoritmos[3] + " - 3 dias", 72);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 24), valoresPrevistosParaMenorMAPE.GetRange(0, 24), algoritmos[3] + " - 1 dia", 24);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 12), valoresPrevistosParaMenorMAPE.GetRange(0, 12), algoritmos[3] + " - 12 horas", 12);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 6), valoresPrevistosParaMenorMAPE.GetRange(0, 6), algoritmos[3] + " - 6 horas", 6);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 3), valoresPrevistosParaMenorMAPE.GetRange(0, 3), algoritmos[3] + " - 3 horas", 3);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 1), valoresPrevistosParaMenorMAPE.GetRange(0, 1), algoritmos[3] + " - 1 hora", 1);

            // PSO
            valoresReaisParaMenorMAPE = new List<double>();
            valoresPrevistosParaMenorMAPE = new List<double>();
            txtPrevisoes = new StreamWriter("Previsões " + algoritmos[4] + ".txt");
            for (int i = 0; i < numeroExecucoes; i++)
            {
                List<double> evolucaoExecucao = new List<double>();

                Stopwatch sw = new Stopwatch();
                sw.Start();
                // This WPSO uses the same c1, c2 and k schedule as in HAP but receives no
                // solutions from ACO.
                WPSO pso = new WPSO(numeroSolucoes, dimensao, maxIteracoes, c1, c2, funcaoObjetivo);
                for (int j = 0; j < maxIteracoes; j++)
                {
                    // This is the same linear k schedule as in HAP, so both blocks feed the swarm
                    // identical k values.
                    double k = k1 - ((k1 - k0) / maxIteracoes) * j;
                    pso.iteracaoEnxame(k);
                    evolucaoExecucao.Add(pso.melhorCusto);
                }
                sw.Stop();
                tempo[4][i] = sw.Elapsed.TotalMilliseconds;
                valorObjetivo[4][i] = pso.melhorCusto;
                posicoes[4][i] = pso.melhorPosicao;
                RegistrarMelhorPosicaoAlgoritmo(txtMelhorPosicao, algoritmos[4], posicoes[4][i], i + 1);
                erro[4][i] = funcaoObjetivo.calcularErro(posicoes[4][i]);

                if (erro[4][i][2] < menoresMAPE[4])
                {
                    menoresMAPE[4] = erro[4][i][2];
                    valorObjetivoParaMenorMAPE[4] = valorObjetivo[4][i];
                    valoresReaisParaMenorMAPE = funcaoObjetivo.valoresReais;
                    valoresPrevistosParaMenorMAPE = funcaoObjetivo.valoresPrevistos;
                    evolucao[4] = evolucaoExecucao;
                }

                foreach (double valor in funcaoObjetivo.valoresPrevistos)
                {
                    txtPrevisoes.Write(valor + "; ");
                }

                txtPrevisoes.WriteLine();
            }
            txtPrevisoes.Close();

            if (menoresMAPE[4] < melhorMAPE)
            {
                melhorMAPE = menoresMAPE[4];
            }

            // These charts repeat the same windows for PSO's best-MAPE run.
            PlotarGrafico(valoresReaisParaMenorMAPE, valoresPrevistosParaMenorMAPE, algoritmos[4], numeroPadroesTeste);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 240), valoresPrevistosParaMenorMAPE.GetRange(0, 240), algoritmos[4] + " - 10 dias", 240);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 120), valoresPrevistosParaMenorMAPE.GetRange(0, 120), algoritmos[4] + " - 5 dias", 120);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 72), valoresPrevistosParaMenorMAPE.GetRange(0, 72), algoritmos[4] + " - 3 dias", 72);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 24), valoresPrevistosParaMenorMAPE.GetRange(0, 24), algoritmos[4] + " - 1 dia", 24);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 12), valoresPrevistosParaMenorMAPE.GetRange(0, 12), algoritmos[4] + " - 12 horas", 12);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 6), valoresPrevistosParaMenorMAPE.GetRange(0, 6), algoritmos[4] + " - 6 horas", 6);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 3), valoresPrevistosParaMenorMAPE.GetRange(0, 3), algoritmos[4] + " - 3 horas", 3);
            PlotarGrafico(valoresReaisParaMenorMAPE.GetRange(0, 1), valoresPrevistosParaMenorMAPE.GetRange(0, 1), algoritmos[4] + " - 1 hora", 1);

            // The writer is closed only after all five algorithms have recorded their positions.
            txtMelhorPosicao.Close();

            // By now melhorMAPE holds the minimum of all five menoresMAPE entries, which
            // GerarResultados needs to compute PD.
            GerarResultados(menoresMAPE, valorObjetivoParaMenorMAPE, valorObjetivo, erro, tempo, algoritmos, medidasErro, numeroExecucoes, melhorMAPE);

            // Steps of 100 up to 10000 produce 100 convergence charts; each one has all the points
            // but a wider X axis.
            for (int maxIteracoesPlot = 100; maxIteracoesPlot <= maxIteracoes; maxIteracoesPlot = maxIteracoesPlot + 100)
            {
                PlotarGraficoConvergencia(algoritmos, evolucao, maxIteracoesPlot);
            }
        }

        /// <summary>
        /// This appends a header such as "SACS (3):" between blank lines, then the first four
        /// entries of posicao labelled a to d. It needs posicao to hold at least four values.
        /// </summary>
        private void RegistrarMelhorPosicaoAlgoritmo(TextWriter txtMelhorPosicao, string algoritmo, double[] posicao, int execucao)
        {
            txtMelhorPosicao.WriteLine("\n" + algoritmo + " (" + execucao + "):\n");
            txtMelhorPosicao.WriteLine("a = " + posicao[0]);
            txtMelhorPosicao.WriteLine("b = " + posicao[1]);
            txtMelhorPosicao.WriteLine("c = " + posicao[2]);
            txtMelhorPosicao.WriteLine("d = " + posicao[3]);
        }   

        /// <summary>
        /// This writes three files in the working directory: per-run objective values, per-run
        /// error measures with their mean, SD and CV, and one tab-separated summary row per
        /// algorithm under a header row.
        /// </summary>
        private void GerarResultados(double[] menorMAPE, double[] valorObjetivoParaMenorMAPE, double[][] valorObjetivo, double[][][] erro, double[][] tempo, string[] algoritmos, string[] medidasErro, int numeroExecucoes, double MAPEBEST)
        {
            TextWriter txtValoresObjetivo = new StreamWriter("Valores Objetivo.txt");
            TextWriter txtValoresErro = new StreamWriter("Valores Erro.txt");
            TextWriter resultados = new StreamWriter("Resultados.txt");

            string tab = "\t";

            // The header's column order must match the values appended per algorithm below.
            string strResultados = "Algoritmo" + tab + "Menor Valor MAPE(%)" + tab + "Valor Objetivo Para Menor MAPE(%)" + tab + "Média Valor Objetivo" + tab + "SD Valor Objetivo" + tab + "CV Valor Objetivo(%)" + tab + "PD(%)" + tab + "Média Tempo(ms)" + tab + "SD Tempo(ms)" + tab + "CV Tempo(%)" + "\n";

            for(int i = 0; i < algoritmos.Length; i++)
            {
                txtValoresObjetivo.WriteLine("\nAlgoritmo " + algoritmos[i]);
                txtValoresErro.WriteLine("\nAlgoritmo " + algoritmos[i]);

                double mediaValorObjetivo = GetMedia(valorObjetivo[i]);
                double desvioPadraoValorObjetivo = GetDesvioPadrao(valorObjetivo[i], mediaValorObjetivo);
                // CV is SD as a percentage of the mean; a mean of zero makes it infinite or NaN.
                double CVValorObjetivo = (desvioPadraoValorObjetivo / mediaValorObjetivo) * 100;

                double mediaTempo = GetMedia(tempo[i]);
                double desvioPadraoTempo = GetDesvioPadrao(tempo[i], mediaTempo);
                double CVTempo = (desvioPadraoTempo / mediaTempo) * 100;

                // PD is the percent distance from the best MAPE across algorithms. With a best of
                // 5 and this algorithm's 6, |6 - 5| / 5 * 100 = 20. The best algorithm gets 0.
                double PD = Math.Abs((menorMAPE[i] - MAPEBEST) / MAPEBEST) * 100;

                strResultados += "" + algoritmos[i] + tab + menorMAPE[i] + tab + valorObjetivoParaMenorMAPE[i] + tab + mediaValorObjetivo + tab + desvioPadraoValorObjetivo + tab + CVValorObjetivo + tab + PD + tab + mediaTempo + tab + desvioPadraoTempo + tab + CVTempo + "\n";
             
                for (int j = 0; j < medidasErro.Length; j++)
                {
                    // The overloads that take a column index average erro[i][k][j] over the runs k
                    // for a fixed measure j.
                    double mediaMedidaErro = GetMedia(erro[i], j);
                    double desvioPadraoMedidaErro = GetDesvioPadrao(erro[i], mediaMedidaErro, j);
                    double CVMedidaErro = (desvioPadraoMedidaErro / mediaMedidaErro) * 100;

                    for (int k = 0; k < numeroExecucoes; k++)
                    {
                        // The j == 0 guard writes the objective values once per algorithm instead
                        // of once per error measure.
                        if (j == 0)
                        {
                            txtValoresObjetivo.WriteLine("   Valor Objetivo(" + (k + 1) + ") = " + valorObjetivo[i][k]);
                        }
                     
                        // Errors are listed measure by measure, with all runs of one measure
                        // followed by its statistics.
                        txtValoresErro.WriteLine("   Valor " + medidasErro[j] + "(" + (k + 1) + ") = " + erro[i][k][j]);
                    }

                    txtValoresErro.WriteLine("   Média " + medidasErro[j] + " = " + mediaMedidaErro);
                    txtValoresErro.WriteLine("   SD " + medidasErro[j] + " = " + desvioPadraoMedidaErro);
                    txtValoresErro.WriteLine("   CV " + medidasErro[j] + "(%) = " + CVMedidaErro);

                    txtValoresErro.WriteLine();
                }
            }  

            // The summary is built as one string and written once after every algorithm row has
            // been appended.
            resultados.WriteLine(strResultados);   
                        
            txtValoresObjetivo.Close();
            txtValoresErro.Close();
            resultados.Close();                                        
        }

        /// <summary>
        /// This draws the real series and the predicted series as two lines and saves the chart as
        /// "&lt;algoritmo&gt;.png" in the working directory. A second call with the same title
        /// overwrites that file.
        /// </summary>
        private void PlotarGrafico(List<double> valoresReais, List<double> valoresPrevistos, string algoritmo, int numeroPadroesTeste)
        {
            Chart graficoErroAlgoritmo = new Chart();
            graficoErroAlgoritmo.Titles.Add(algoritmo);
            graficoErroAlgoritmo.Titles[0].Font = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold);
            graficoErroAlgoritmo.Width = 1000;
            graficoErroAlgoritmo.Height = 500;
            graficoErroAlgoritmo.ChartAreas.Add(new ChartArea());
            graficoErroAlgoritmo.ChartAreas[0].AxisX.Title = "Tempo";
            graficoErroAlgoritmo.ChartAreas[0].AxisX.TitleFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            graficoErroAlgoritmo.ChartAreas[0].AxisX.Minimum = 0;
            // The X axis spans 0 to numeroPadroesTeste, which the callers set equal to the number
            // of points plotted.
            graficoErroAlgoritmo.ChartAreas[0].AxisX.Maximum = numeroPadroesTeste;
            graficoErroAlgoritmo.ChartAreas[0].AxisY.Title = "Wind Power (MW)";
            graficoErroAlgoritmo.ChartAreas[0].AxisY.TitleFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            graficoErroAlgoritmo.ChartAreas[0].AxisY.Minimum = 0;

            // The Y limit follows the data file: 0–100 for files 1 and 3, and 0–1000 otherwise.
            if (arquivoDados == 1 || arquivoDados == 3)
            {
                graficoErroAlgoritmo.ChartAreas[0].AxisY.Maximum = 100;
            }
            else
            {
                graficoErroAlgoritmo.ChartAreas[0].AxisY.Maximum = 1000;
            }

            graficoErroAlgoritmo.Legends.Add("Legenda");
            graficoErroAlgoritmo.Legends[0].Title = "Legenda";
            graficoErroAlgoritmo.Legends[0].Alignment = StringAlignment.Center;
            graficoErroAlgoritmo.Legends[0].Docking = Docking.Right;
            graficoErroAlgoritmo.Series.Add("Real");
            graficoErroAlgoritmo.Series[0].ChartType = SeriesChartType.Line;
            graficoErroAlgoritmo.Series[0].LegendText = "Real";
            graficoErroAlgoritmo.Series[0].IsVisibleInLegend = true;
            graficoErroAlgoritmo.Series.Add("Previsto");
            graficoErroAlgoritmo.Series[1].ChartType = SeriesChartType.Line;
            graficoErroAlgoritmo.Series[1].LegendText = "Previsto";
            graficoErroAlgoritmo.Series[1].IsVisibleInLegend = true;

            // The loop is bounded by valoresReais.Count, so valoresPrevistos must hold at least as
            // many values.
            for (int i = 0; i < valoresReais.Count; i++)
            {
                graficoErroAlgoritmo.Series[0].Points.Add(new DataPoint(i, valoresReais[i]));
                graficoErroAlgoritmo.Series[1].Points.Add(new DataPoint(i, valoresPrevistos[i]));
            }
            graficoErroAlgoritmo.DataBind();

            graficoErroAlgoritmo.Visible = true;

            // The chart is rendered straight to an image, with no form shown.
            graficoErroAlgoritmo.SaveImage(algoritmo + ".png", ChartImageFormat.Png);

            // Release the chart and its fonts once the image is saved.
            graficoErroAlgoritmo.Titles[0].Font.Dispose();
            graficoErroAlgoritmo.ChartAreas[0].AxisX.TitleFont.Dispose();
            graficoErroAlgoritmo.ChartAreas[0].AxisY.TitleFont.Dispose();
            graficoErroAlgoritmo.Dispose();
        }

        /// <summary>
        /// This draws one line per algorithm from the kept convergence traces and names the PNG
        /// after its title, which contains the iteration count.
        /// </summary>
        private void PlotarGraficoConvergencia(string[] algoritmos, List<List<double>> valores, int numeroMaximoIteracoes)
        {
            Chart graficoConvergenciaAlgoritmo = new Chart();

            string titulo = "Convergência dos Algoritmos (Iterações = " + numeroMaximoIteracoes + ")";
            graficoConvergenciaAlgoritmo.Titles.Add(titulo);
            graficoConvergenciaAlgoritmo.Titles[0].Font = new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold);
            graficoConvergenciaAlgoritmo.Width = 1000;
            graficoConvergenciaAlgoritmo.Height = 500;
            graficoConvergenciaAlgoritmo.ChartAreas.Add(new ChartArea());
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisX.Title = "Tempo";
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisX.TitleFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisX.Minimum = 0;
            // Every trace point is added, but the X axis ends at numeroMaximoIteracoes, so each
            // chart shows only the first part of the curves.
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisX.Maximum = numeroMaximoIteracoes;
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisY.Title = "Valor Objetivo (MW)";
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisY.TitleFont = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
            // A logarithmic Y axis keeps the large early objective values and the small late ones
            // readable on the same chart.
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisY.IsLogarithmic = true;

            // The log-axis floor follows the data file: 1000 for files 1 and 3, and 100000
            // otherwise.
            if (arquivoDados == 1 || arquivoDados == 3)
            {
                graficoConvergenciaAlgoritmo.ChartAreas[0].AxisY.Minimum = 1000;
            }
            else
            {
                graficoConvergenciaAlgoritmo.ChartAreas[0].AxisY.Minimum = 100000;
            }

            graficoConvergenciaAlgoritmo.Legends.Add("Legenda");
            graficoConvergenciaAlgoritmo.Legends[0].Title = "Legenda";
            graficoConvergenciaAlgoritmo.Legends[0].Alignment = StringAlignment.Center;
            graficoConvergenciaAlgoritmo.Legends[0].Docking = Docking.Right;

            for (int i = 0; i < algoritmos.Length; i++)
            {
                string algoritmo = algoritmos[i];

                // The series index i matches the algorithm index, so Series[i] holds the trace
                // from valores[i].
                graficoConvergenciaAlgoritmo.Series.Add(algoritmo);
                graficoConvergenciaAlgoritmo.Series[i].ChartType = SeriesChartType.Line;
                graficoConvergenciaAlgoritmo.Series[i].LegendText = algoritmo;
                graficoConvergenciaAlgoritmo.Series[i].IsVisibleInLegend = true;

                for (int j = 0; j < valores[i].Count; j++)
                {
                    graficoConvergenciaAlgoritmo.Series[i].Points.Add(new DataPoint(j, valores[i][j]));
                }
            }
            graficoConvergenciaAlgoritmo.DataBind();

            graficoConvergenciaAlgoritmo.Visible = true;
            graficoConvergenciaAlgoritmo.SaveImage(titulo + ".png", ChartImageFormat.Png);

            // Release the chart and its fonts once the image is saved.
            graficoConvergenciaAlgoritmo.Titles[0].Font.Dispose();
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisX.TitleFont.Dispose();
            graficoConvergenciaAlgoritmo.ChartAreas[0].AxisY.TitleFont.Dispose();
            graficoConvergenciaAlgoritmo.Dispose();
        }

        /// <summary>
        /// This is the mean of column m over all rows; an empty outer array gives 0 / 0, which is
        /// NaN.
        /// </summary>
        private double GetMedia(double[][] vetor, int m)
        {
            double media = 0;
            for (int i = 0; i < vetor.Length; i++)
            {
                media += vetor[i][m];
            }

            return media / vetor.Length;
        }

        /// <summary>
        /// This is the sample standard deviation of column m, dividing by N - 1. With one row, 0 /
        /// 0 gives NaN. For values 2, 4, 6 with mean 4: sqrt((4 + 0 + 4) / 2) = 2.
        /// </summary>
        private double GetDesvioPadrao(double[][] vetor, double media, int m)
        {
            double somatorio = 0;
            for (int i = 0; i < vetor.Length; i++)
            {
                somatorio += Math.Pow(vetor[i][m] - media, 2);
            }
            int N = vetor.Length;
            return Math.Sqrt(somatorio / (N - 1));
        }

        /// <summary>
        /// This is the arithmetic mean of a flat array; an empty array gives NaN.
        /// </summary>
        private double GetMedia(double[] vetor)
        {
            double media = 0;
            for (int i = 0; i < vetor.Length; i++)
            {
                media += vetor[i];
            }

            return media / vetor.Length;
        }

        /// <summary>
        /// This is the sample standard deviation with N - 1 in the denominator, so a single value
        /// gives NaN.
        /// </summary>
        private double GetDesvioPadrao(double[] vetor, double media)
        {
            double somatorio = 0;
            for (int i = 0; i < vetor.Length; i++)
            {
                somatorio += Math.Pow(vetor[i] - media, 2);
            }
            int N = vetor.Length;
            return Math.Sqrt(somatorio / (N - 1));
        }

        #region Métodos de inicialização do programa

        /// <summary>
        /// The chart control comes from Windows Forms, which expects a single-threaded apartment on
        /// the main thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Constructing Projeto runs the whole benchmark; the object itself is not kept.
            new Projeto();
        }

        #endregion
    }
}
