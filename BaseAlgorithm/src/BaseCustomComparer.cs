using System;
using System.Collections.Generic;
using ScheduleDataModel;
using System.Linq;
using Netsis.Schedule;

namespace BaseAlgorithm
{
    // Compare the rank of two Operations.
    public class BaseCustomComparer : IComparer<OperationProdResourceMachineInfo>
    {
        /// <summary>
        /// Criteria in priority order; a later one is used only when every earlier one ties.
        /// </summary>
        private List<TAlgorithmSortType> fAlgorithmSortTypeList;
        private TAlgorithmSortType fAlgorithmSortType;
        // AlgoritmaSiralamaKriterTipiListesi sıralama dizinin şu an hangi indisindeki sıralama kriteri geçerli - default değeri : 0
        private int criterionIndex;

        /// <summary>
        /// An empty criteria list falls back to EDD alone.
        /// </summary>
        public BaseCustomComparer(List<TAlgorithmSortType> pAlgorithmSortTypeList)
        {
            criterionIndex = 0;
            fAlgorithmSortTypeList = pAlgorithmSortTypeList;

            if (fAlgorithmSortTypeList.Count > criterionIndex)
            {
                fAlgorithmSortType = fAlgorithmSortTypeList.ElementAt(criterionIndex);
            }
            else
            {
                fAlgorithmSortType = TAlgorithmSortType.alEDD;
            }
        }

        /// <summary>
        /// Walks the sort value lists of both operations in step and stops at the first difference
        /// or when the shorter list ends, so a prefix tie counts as equal.
        /// </summary>
        public int Compare(OperationProdResourceMachineInfo x, OperationProdResourceMachineInfo y)
        {
            int result = 0;
            int j = 0;
            // The value lists are fetched again on every check, so GetAlgorithmSortValueList
            // should return stable values during a comparison.
            while (result == 0 && x.GetAlgorithmSortValueList(fAlgorithmSortType).Count > j && y.GetAlgorithmSortValueList(fAlgorithmSortType).Count > j)
            {
                // Each element must implement IComparable against the matching element of the
                // other list, or the cast or CompareTo throws.
                result = ((IComparable)x.GetAlgorithmSortValueList(fAlgorithmSortType)[j]).CompareTo(((IComparable)y.GetAlgorithmSortValueList(fAlgorithmSortType)[j]));
                // Criteria marked for reverse comparison sort in descending order.
                result *= Utility.UseReverseCompare(fAlgorithmSortType) ? -1 : 1;
                j++;
            }

            if (result == 0)
            {
                // On a tie, recurse with the next criterion and then restore the state, so one
                // instance can be reused for the next pair. This shared state means an instance
                // must not be used from several threads at once.
                if (fAlgorithmSortTypeList.Count > criterionIndex + 1)
                {
                    TAlgorithmSortType current = fAlgorithmSortType;
                    //Algoritma Sıralama kriteri için index değeri bir arttırılır ve diğer kriter ile kıyaslama yapmaya gidilir
                    criterionIndex = criterionIndex + 1;
                    //Bir sonraki sıralama kriteri fAlgorithmSortType'a aktarılır
                    fAlgorithmSortType = fAlgorithmSortTypeList.ElementAt(criterionIndex);
                    //izleyen kriterler ile sıralamaya devam edilir
                    result = Compare(x, y);
                    // Restoring both fields keeps the comparer at its first criterion between
                    // calls.
                    fAlgorithmSortType = current;
                    criterionIndex = criterionIndex - 1;
                }
                else
                {
                    // All criteria are used up and the operations rank equal.
                    return 0; // end of list for AlgorithmSortType
                }
            }
            return result;
        }
    }
}
