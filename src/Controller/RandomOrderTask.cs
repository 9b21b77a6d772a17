/*
 * Holds an index, a weight and a specialist index, all fixed at construction. Each has a getter,
 * and nothing here changes them afterwards.
 */
namespace Controller
{
    internal class RandomOrderTask
    {
        private int _index;
        private int _weight;
        private int _indexSpecialist;

        public RandomOrderTask(
            int index,
            int weight,
            int indexSpecialist)
        {
            _index = index;
            _weight = weight;
            _indexSpecialist = indexSpecialist;
        }

        public int GetIndex()
        {
            return _index;
        }

        public int GetWeight()
        {
            return _weight;
        }

        public int GetIndexSpecialist()
        {
            return _indexSpecialist;
        }
    }
}
