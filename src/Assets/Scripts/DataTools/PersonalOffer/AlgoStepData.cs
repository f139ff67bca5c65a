/*
 * Mutable pair of integer indices; ToString prints them as "{ I: 1, J: 2 }".
 */
namespace Assets.Scripts.DataTools.PersonalOffer
{
    public class AlgoStepData
    {
        public int I;
        public int J;

        public AlgoStepData(int i, int j)
        {
            I = i;
            J = j;
        }
        
        public override string ToString()
        {
            return $"{{ I: {I}, J: {J} }}";
        }
    }
}
