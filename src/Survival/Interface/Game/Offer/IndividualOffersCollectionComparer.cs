/*
 * Equality for auto-offer groups that looks only at Name, so a set or dictionary using this
 * comparer treats two groups with the same name as one.
 */
using System.Collections.Generic;

namespace Survival.Interface.Game.Offer
{
    // Группы авто-офферов равны по имени
    public class IndividualOffersCollectionComparer : IEqualityComparer<IndividualOffersCollection>
    {
        public bool Equals(IndividualOffersCollection x, IndividualOffersCollection y)
        {
            if (x == null || y == null)
            {
                return false;
            }
            return x.Name == y.Name;
        }

        public int GetHashCode(IndividualOffersCollection collection)
        {
            // A null group and a group with a null name both hash to 0; two groups with null names
            // also compare equal, so the two methods agree.
            if (collection == null || collection.Name == null)
            {
                return 0;
            }
            return collection.Name.GetHashCode();
        }
    }
}
