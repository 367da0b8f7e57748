/*
 * One adaptive nest: a copied position, its fitness, its own pa and a label array stored by
 * reference. Replacement nests can therefore keep sharing the same label array.
 */
namespace SeriesTemporais
{
    /// <summary>
    /// Classe que representa cada ninho do algoritmo
    /// </summary>
    public class NinhoSACS
    {
        public double[] posicao;
        public double fitness;
        public double pa;
        public double[] label;

        public NinhoSACS(double[] posicao, double fitness, double pa, double[] label)
        {
            this.posicao = new double[posicao.Length];
            posicao.CopyTo(this.posicao, 0);
            this.fitness = fitness;
            this.pa = pa;
            this.label = label;
        }
    }
}
