namespace SeriesTemporais
{
    /// <summary>
    /// Classe que representa cada partícula dos algoritmos utilizados
    /// </summary>
    public class Particula
    {
        public double[] posicao = null;
        public double[] velocidade = null;
        public double custoAtual;
        public double[] melhorPosicao = null;
        public double melhorCusto;

        public Particula(double[] posicao, double custoAtual, double[] velocidade, double[] melhorPosicao, double melhorCusto)
        {
            this.posicao = new double[posicao.Length];
            posicao.CopyTo(this.posicao, 0);
            this.velocidade = new double[velocidade.Length];
            velocidade.CopyTo(this.velocidade, 0);
            this.melhorPosicao = new double[melhorPosicao.Length];
            melhorPosicao.CopyTo(this.melhorPosicao, 0);
            this.custoAtual = custoAtual;
            this.melhorCusto = melhorCusto;
        }
    }
}
