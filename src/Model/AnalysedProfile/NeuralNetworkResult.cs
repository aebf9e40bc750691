/*
 * Pairs an output name with its classification probability, held as a decimal.
 */
namespace FaSTR.Model.AnalysedProfile
{
    public class NeuralNetworkResult
    {
        public string OutputName { get; set; }
        public decimal ClassificationProbability { get; set; }
    }
}
