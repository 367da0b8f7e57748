using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace SeriesTemporais
{
    /// <summary>
    /// Artificial bee colony optimizer. Half of the colony size gives the food sources. Employed
    /// bees, onlooker bees and a scout each refine or reset those sources every iteration.
    /// </summary>
    public class ABC
    {
        #region Propriedades
        private Random random = new Random();
        private int tamanhoColonia; //número de abelhas na colonia
        private int numeroDimensoes; //Número de dimensões
        private int numeroFontesComida; // tamanho colonia/2
        private int limiteTentativas; //Numero de dimensoes * numero de fontes de comida

        public int numeroIteracoes; //Numero de iteracoes

        //Lista de todas as fontes de comida
        public FonteComida[] fontesComida;

        //Melhor fonte de comida Global e Local
        public FonteComida melhorFonteComidaGlobal;
        public FonteComida melhorFonteComidaAtual;

        //Limites de variaçao de X
        public double minX;
        public double maxX;

        //Função prog Matemática
        private FuncaoObjetivo funcaoObjetivo;
        #endregion

        #region Construtores
        public ABC(int tamanhoColonia, int numeroDimensoes, int numeroIteracoes, FuncaoObjetivo funcaoObjetivo)
        {
            this.funcaoObjetivo = funcaoObjetivo;
            this.tamanhoColonia = tamanhoColonia;
            this.numeroDimensoes = numeroDimensoes;
            // Example: a colony of 20 gives 10 sources. With 6 dimensions the retry limit is then
            // 60.
            this.numeroFontesComida = this.tamanhoColonia / 2;
            this.limiteTentativas = this.numeroFontesComida * this.numeroDimensoes;
            this.numeroIteracoes = numeroIteracoes;
            this.minX = this.funcaoObjetivo.min;
            this.maxX = this.funcaoObjetivo.max;
            criarProblema();
        }
        #endregion

        #region Metodos

        //Metodo principal responsavel por criar as fontes de comida iniciais do problema
        public void criarProblema()
        {
            //Inicializa as fontes de comida
            iniciarFontesComida();

            //Memoriza a melhor fonte de comida global
            memorizarMelhorFonteComida();
        }

        //Metodo princiapl responsavel por atualizar a colonia a cada iteraçao
        public void iteracaoColonia()
        {
            //Envia as abelhas empregas para a exploração das fontes de comida
            enviarAbelhasEmpregadas();

            //Calcula o FITNESS DE PROBABILIDADE de cada fonte de comida
            calcularProbabilidades();

            //Envia as abelhas seguidoras para a exploração das melhores fontes de comida
            enviarAbelhasSeguidoras();

            //Memoriza a melhor fonte de comida
            memorizarMelhorFonteComida();

            //Envia as abelhas expoloradoras para exploração aleatória (caso necessário)
            enviarAbelhasExploradoras();
        }

        //Metodo responsavel por inicializar todas as fontes de comida com base na classe principal
        public void iniciarFontesComida()
        {
            fontesComida = new FonteComida[this.numeroFontesComida];

            //Criar as fontes de comida de uma em uma
            for (int i = 0; i < this.numeroFontesComida; i++)
            {
                iniciarFonteComida(i);
            }

            // This seeds the global best with the first source. Improvements put a new object into
            // the array slot, so this reference keeps the state it had when stored.
            this.melhorFonteComidaGlobal = fontesComida[0];
        }

        //Metodo responsavel por inicializar uma fonte de comida com base em indice informado
        public void iniciarFonteComida(int indice)
        {
            //Gerar valores randomicos para a pontuação
            double[] posicao = new double[this.numeroDimensoes];

            for (int i = 0; i < this.numeroDimensoes; i++)
            {
                posicao[i] = ((this.maxX - this.minX) * random.NextDouble()) + this.minX;
            }

            //Calcular a função objetivo (para calcular o FITNESS DE PROBABILIDADE)
            double resultado = funcaoObjetivo.calcularValorFuncaoObjetivo(posicao);

            //Calcular o fitness
            double fitness = calcularFitness(resultado);

            this.fontesComida[indice] = new FonteComida(posicao, resultado, fitness, 0, 0);
        }

        //Metodo que retorna o fitness com base no valor da funcao objetivo
        public double calcularFitness(double valorFuncaoObjetivo)
        {
            // A higher fitness is better. Example: a cost of 3 gives 1/4 = 0.25, and a cost of -2
            // gives 3. Costs of zero or more map into (0, 1].
            double fitness = 0;

            if (valorFuncaoObjetivo >= 0)
            {
                fitness = 1 / (1 + valorFuncaoObjetivo);
            }
            else
            {
                fitness = 1 + Math.Abs(valorFuncaoObjetivo);
            }
            return fitness;
        }

        //Metodo responsavel por comprar as solucoes (Fontes de Comida) e memoriza-las como melhores solucoes
        public void memorizarMelhorFonteComida()
        {
            //Memoriza a melhor fonte de comida atual da iteracao
            this.melhorFonteComidaAtual = fontesComida[0];
            // The current-iteration best restarts at source 0 on every call. The global best only
            // ever moves to a strictly lower cost.
            for (int i = 0; i < this.numeroFontesComida; i++)
            {
                if (fontesComida[i].valorFuncaoObjetivo < melhorFonteComidaGlobal.valorFuncaoObjetivo)
                {
                    melhorFonteComidaGlobal = fontesComida[i];
                }

                if (fontesComida[i].valorFuncaoObjetivo < melhorFonteComidaAtual.valorFuncaoObjetivo)
                {
                    melhorFonteComidaAtual = fontesComida[i];
                }
            }
        }

        //Metodo responsavel por calcular o valor de probabilidade de cada fone de comida
        public void calcularProbabilidades()
        {
            //Calcula o somatorio do fitness
            double somatorio = 0;
            // The probabilities sum to 1 and are proportional to fitness.
            for (int i = 0; i < this.numeroFontesComida; i++)
            {
                somatorio += this.fontesComida[i].fitness;
            }

            //Calcular a probabilidade de cada fonte de comida
            for (int i = 0; i < this.numeroFontesComida; i++)
            {
                this.fontesComida[i].probabilidade = fontesComida[i].fitness / somatorio;
            }
        }

        //Metodo para enviar a as abelhas empregadas que são as primeiras responsaveis por explorar uma fonte de comida e a utilizarem de base para exploração de outra fontes de comida
        public void enviarAbelhasEmpregadas()
        {
            int indiceFonteComidaCobaia;
            int dimensaoSelecionada;
            for (int i = 0; i < this.numeroFontesComida; i++)
            {
                //Escolher uma dimeção aleatoria
                dimensaoSelecionada = (int)(random.NextDouble() * numeroDimensoes);

                //Escolher uma abelha "colega" aleatoria para fazer a comparação de exploração
                indiceFonteComidaCobaia = (int)(random.NextDouble() * numeroFontesComida);

                //Evitar que a abelha empregada seja clonada (verificação de segurança)
                while (indiceFonteComidaCobaia == i)
                {
                    indiceFonteComidaCobaia = (int)(random.NextDouble() * numeroFontesComida);
                }

                //Clona a fonte de comida mae
                var novaFonteComida = new FonteComida(fontesComida[i].posicao, fontesComida[i].valorFuncaoObjetivo,
                    fontesComida[i].fitness, fontesComida[i].probabilidade, fontesComida[i].tentativas);

                //Gera um fator aleatorio
                double fator = (random.NextDouble() - 0.5) * 2;

                //Calcula a nova posição da fonte
                novaFonteComida.posicao[dimensaoSelecionada] = fontesComida[i].posicao[dimensaoSelecionada] + fator * (fontesComida[i].posicao[dimensaoSelecionada] - fontesComida[indiceFonteComidaCobaia].posicao[dimensaoSelecionada]);

                //Verifica limistes minimos e maximos de X
                if (novaFonteComida.posicao[dimensaoSelecionada] < this.minX)
                {
                    novaFonteComida.posicao[dimensaoSelecionada] = this.minX;
                }

                else if (novaFonteComida.posicao[dimensaoSelecionada] > this.maxX)
                {
                    novaFonteComida.posicao[dimensaoSelecionada] = this.maxX;
                }

                //Calcula o novo valor da função objetivo (de acordo com as novas posições)
                novaFonteComida.valorFuncaoObjetivo = funcaoObjetivo.calcularValorFuncaoObjetivo(novaFonteComida.posicao);

                //Calcula o novo fitness
                novaFonteComida.fitness = calcularFitness(novaFonteComida.valorFuncaoObjetivo);

                //Avalia se a nova fonte é melhor que a fonte mae
                if (novaFonteComida.fitness > fontesComida[i].fitness)
                {
                    //Se for Atuzaliza a fonte mae denovo e zera a contagem de tentativas
                    fontesComida[i] = novaFonteComida;
                    fontesComida[i].tentativas = 0;
                }
                else
                {
                    //Caso contrario a cobaia continua onde era
                    fontesComida[i].tentativas++;
                }
            }
        }

        //Metodo para enviar as abelhas seguidoras que é uma segunda onda exploratoria que analisa as melhores fontes de comida e as utiliza de base para exploração de outras fontes de comida
        public void enviarAbelhasSeguidoras()
        {
            int indiceFonteComidaCobaia;
            int dimensaoSelecionada;

            // Onlookers cycle around the sources and wrap i back to 0. The loop ends after
            // numeroFontesComida accepted picks, so one source can be picked several times in a
            // single call.
            int i = 0;
            int numeroFontesComidaEscolhidas = 0;

            while (numeroFontesComidaEscolhidas < this.numeroFontesComida)
            {
                //Gera um numero randomico
                double rand = random.NextDouble();

                //Compara o numero gerado com a probabilidade da fonte atual
                if (rand < this.fontesComida[i].probabilidade)
                {
                    numeroFontesComidaEscolhidas++;

                    //Escolher uma dimeção aleatoria
                    dimensaoSelecionada = (int)(random.NextDouble() * numeroDimensoes);

                    //Escolher uma abelha "colega" aleatoria para fazer a amostragem
                    indiceFonteComidaCobaia = (int)(random.NextDouble() * numeroFontesComida);

                    //Evitar que a abelha seguidora seja clonada (verificação de segurança)
                    while (indiceFonteComidaCobaia == i)
                    {
                        indiceFonteComidaCobaia = (int)(random.NextDouble() * numeroFontesComida);
                    }

                    //Clona a fonte de comida mae
                    var novaFonteComida = new FonteComida(fontesComida[i].posicao, fontesComida[i].valorFuncaoObjetivo,
                    fontesComida[i].fitness, fontesComida[i].probabilidade, fontesComida[i].tentativas);

                    //Gera um fator aleatorio
                    double fator = (random.NextDouble() - 0.5) * 2;

                    //Calcula a nova posição da fonte
                    novaFonteComida.posicao[dimensaoSelecionada] = fontesComida[i].posicao[dimensaoSelecionada] + fator * (fontesComida[i].posicao[dimensaoSelecionada] - fontesComida[indiceFonteComidaCobaia].posicao[dimensaoSelecionada]);

                    //Verifica limistes minimos e maximos de X
                    if (novaFonteComida.posicao[dimensaoSelecionada] < this.minX)
                    {
                        novaFonteComida.posicao[dimensaoSelecionada] = this.minX;
                    }

                    else if (novaFonteComida.posicao[dimensaoSelecionada] > this.maxX)
                    {
                        novaFonteComida.posicao[dimensaoSelecionada] = this.maxX;
                    }

                    //Calcula o novo valor da função objetivo (de acordo com as novas posições)
                    novaFonteComida.valorFuncaoObjetivo = funcaoObjetivo.calcularValorFuncaoObjetivo(novaFonteComida.posicao);

                    //Calcula o novo fitness
                    novaFonteComida.fitness = calcularFitness(novaFonteComida.valorFuncaoObjetivo);

                    //Avalia se a nova fonte é melhor que a fonte mae
                    if (novaFonteComida.fitness > fontesComida[i].fitness)
                    {
                        //Se for Atuzaliza a fonte mae denovo e zera a contagem de tentativas
                        fontesComida[i] = novaFonteComida;
                        fontesComida[i].tentativas = 0;
                    }
                    else
                    {
                        //Caso contrario a cobaia continua onde era
                        fontesComida[i].tentativas++;
                    }
                }

                //Calcular i para percorrer a população
                i++;
                if (i >= this.numeroFontesComida)
                {
                    i = 0;
                }
            }
        }

        //Metodo para enviar as abelhas exploradoras que sao as abelhas que exploram de uma fonte de comida que pela quantidade de tentativas é melhor pesquisar uma nova fonte de comida
        public void enviarAbelhasExploradoras()
        {
            //Encontrar fonte de comida com mais tentativas feitas
            int indiceFonteComida = 0;

            //Buscar a fonte de comida com maior numero de tentativas
            for (int i = 0; i < this.numeroFontesComida; i++)
            {
                if (fontesComida[i].tentativas > fontesComida[indiceFonteComida].tentativas)
                {
                    indiceFonteComida = i;
                }
            }

            //Verificar se a fonte esgotada tem mais tentativas do que o limite
            if (fontesComida[indiceFonteComida].tentativas > limiteTentativas)
            {
                //Resetar e reiniciar a fonte esgotada com novos limites aleatorios
                iniciarFonteComida(indiceFonteComida);
            }
        }
        #endregion
    }
    /// <summary>
    /// The constructor copies posicao, so the clones made by the bees do not share arrays.
    /// </summary>
    public class FonteComida
    {
        public int tentativas;
        public double fitness;
        public double probabilidade;
        public double valorFuncaoObjetivo;
        public double[] posicao;

        public FonteComida(double[] posicao, double valorFuncaoObjetivo, double fitness, double probabilidade, int tentativas)
        {
            this.posicao = new double[posicao.Length];
            posicao.CopyTo(this.posicao, 0);
            this.valorFuncaoObjetivo = valorFuncaoObjetivo;
            this.fitness = fitness;
            this.probabilidade = probabilidade;
            this.tentativas = tentativas;
        }

    }
}
