using System.Collections.Generic;

namespace Survival
{
    // Данные по слотам сохранения. XmlSerializer .NET не читает массив списков (List<T>[]),
    // а список списков читает; массив слотов (new List<T>[3]) превращается в такой список сам
    public class SlotList<T> : List<T>
    {
        public SlotList()
        {
        }

        public SlotList(IEnumerable<T> slots) : base(slots)
        {
        }

        public static implicit operator SlotList<T>(T[] slots)
        {
            return slots == null ? null : new SlotList<T>(slots);
        }
    }
}
