/*
 * Sorts the child collections of a plan code record into a fixed order. GetOrderedCollectionItem
 * replaces the supplemental benefit and plan state lists of a PlanCodeData with sorted copies and
 * passes any other object through unchanged. The sort keys are chosen from the type of the first
 * item in each list.
 */
using System.Collections;
using System.Linq;

namespace Pririvia.Eapp.Pdf
{
    public class Db4oObjectHelper
    {
        /// <summary>
        /// The PlanCodeData passed in is changed in place and returned.
        /// </summary>
        public static object GetOrderedCollectionItem(object item)
        {
            if (item is PlanCodeData)
            {
                PlanCodeData planCodeData = (PlanCodeData)item;
                planCodeData.SupplementalBenefitDataCollection = SortCollectionProperty(planCodeData.SupplementalBenefitDataCollection);
                planCodeData.PlanStateDataCollection = SortCollectionProperty(planCodeData.PlanStateDataCollection);
                return planCodeData;
            }
            else
            {
                return item;
            }
        }

        /// <summary>
        /// An empty list returns a new empty list. So does a list whose first item is none of the
        /// three handled types. Every item is cast to the first item's type, so a list of mixed
        /// types throws. A null list throws on Count.
        /// </summary>
        private static ArrayList SortCollectionProperty(ArrayList collection)
        {
            var sortedCollection = new ArrayList();
            if (collection.Count > 0)
            {
                object item = collection[0];
                if (item is SupplementalBenefitData)
                {
                    var tmpCollection = collection.ToArray()
                        .Cast<SupplementalBenefitData>()
                        .Select(sbd => sbd);
                    // OrderBy and ThenBy are stable, so items with equal keys keep their stored
                    // order. Supplemental benefits are ordered by age band, then minimum-limit
                    // use, then effective date.
                    var res = tmpCollection
                        .OrderBy(o => o.AgeLow)
                        .ThenBy(o => o.AgeHigh)
                        .ThenBy(o => o.MinLimitUse)
                        .ThenBy(o => o.EffectiveDate);
                    sortedCollection.AddRange(res.ToArray());
                }
                if (item is PlanStateData)
                {
                    var tmpCollection = collection.ToArray()
                        .Cast<PlanStateData>()
                        .Select(psd => psd);
                    var res = tmpCollection
                        .OrderBy(o => o.AgeLow)
                        .ThenBy(o => o.State);
                    sortedCollection.AddRange(res.ToArray());
                }
                if (item is BenefitRateData)
                {
                    var tmpCollection = collection.ToArray()
                        .Cast<BenefitRateData>()
                        .Select(brd => brd);
                    var res = tmpCollection
                        .OrderBy(o => o.AgeLow)
                        .ThenBy(o => o.AgeHigh)
                        .ThenBy(o => o.Sex);
                    sortedCollection.AddRange(res.ToArray());
                }
            }
            return sortedCollection;
        }
    }
}
