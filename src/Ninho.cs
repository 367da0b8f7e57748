namespace SeriesTemporais
{
    /// <summary>
    /// Classe que representa cada ninho do algoritmo
    /// </summary>
    public class Ninho
    {
        public double[] posicao;
        public double fitness;

        public Ninho(double[] posicao, double fitness)
        {
            // The position is copied, so later changes to the caller's array do not reach the
            // nest.
            this.posicao = new double[posicao.Length];
            posicao.CopyTo(this.posicao, 0);
            this.fitness = fitness;
        }
    }
}
