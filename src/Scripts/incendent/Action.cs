/*
 * Declares the XML model of quest conditions. The abstract Action holds the shared target amount,
 * progress, skip cost and display fields. Each subclass adds what the condition refers to, as
 * arrays of what, where-from and with entities. The XmlInclude list lets XmlSerializer read and
 * write any subclass through the base type, picking it by its XmlType name.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Условие квеста: что игрок должен сделать и сколько раз
    [Serializable]
    [XmlInclude(typeof(Get)), XmlInclude(typeof(Use)), XmlInclude(typeof(Destruction)), XmlInclude(typeof(Accustom)),
     XmlInclude(typeof(Spend)), XmlInclude(typeof(Implement)), XmlInclude(typeof(Resurrect)), XmlInclude(typeof(CallPet)),
     XmlInclude(typeof(ButtonAction)), XmlInclude(typeof(Time))]
    public abstract class Action
    {
        [XmlAttribute("check")]
        public bool Check;

        [XmlAttribute("amount")]
        public float Amount;

        [XmlAttribute("current_amount")]
        public float CurrentAmount;

        /// <summary>
        /// Nullable element: when max_amount is absent from the XML it stays null, unlike the
        /// attribute fields, which fall back to 0.
        /// </summary>
        [XmlElement("max_amount")]
        public float? MaxAmount;

        [XmlElement("weight")]
        public float? Weight;

        [XmlElement("coords")]
        public RectCoords Coords;

        // Цена пропуска условия: постоянная или за каждую недостающую единицу
        [XmlAttribute("cost")]
        public float Cost;

        /// <summary>
        /// Also nullable, so a condition without currency_skip has no skip currency set.
        /// </summary>
        [XmlElement("currency_skip")]
        public Currency? CurrencySkip;

        /// <summary>
        /// Serialized by enum member name, so the XML text is constant or proportional.
        /// </summary>
        [XmlAttribute("switch")]
        public SkipSwitch Switch;

        [XmlAttribute("icon")]
        public string Icon;

        [XmlAttribute("text")]
        public string Text;
    }

    /// <summary>
    /// The lowercase member names are the literal attribute values XmlSerializer reads and writes.
    /// </summary>
    public enum SkipSwitch
    {
        constant,
        proportional
    }

    // Прямоугольник на карте (X, Z), где должно произойти действие
    [Serializable]
    public class RectCoords
    {
        [XmlAttribute("ax")]
        public float AX;

        [XmlAttribute("ay")]
        public float AY;

        [XmlAttribute("bx")]
        public float BX;

        [XmlAttribute("by")]
        public float BY;
    }

    // Получить (в инвентарь или накопить за время квеста)
    [Serializable]
    [XmlType("get")]
    public class Get : Action
    {
        /// <summary>
        /// XmlElement on an array writes each entry as a sibling what element with no wrapper
        /// element; none present gives a null array.
        /// </summary>
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;

        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom[] Froms;

        [XmlElement("wherewith")]
        public ActionEntityWhereWith[] Withs;

        [XmlAttribute("accumulate")]
        public bool Accumulate;

        [XmlAttribute("take_away")]
        public bool TakeAway;
    }

    [Serializable]
    [XmlType("use")]
    public class Use : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;

        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom[] Froms;
    }

    [Serializable]
    [XmlType("destruction")]
    public class Destruction : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;

        [XmlElement("wherewith")]
        public ActionEntityWhereWith[] Withs;
    }

    // Приручить
    [Serializable]
    [XmlType("accustom")]
    public class Accustom : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
    }

    [Serializable]
    [XmlType("spend")]
    public class Spend : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;

        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom[] Froms;
    }

    [Serializable]
    [XmlType("implement")]
    public class Implement : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;

        [XmlElement("wherewith")]
        public ActionEntityWhereWith[] Withs;
    }

    [Serializable]
    [XmlType("resurrect")]
    public class Resurrect : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
    }

    [Serializable]
    [XmlType("call_pet")]
    public class CallPet : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
    }

    [Serializable]
    [XmlType("button")]
    public class ButtonAction : Action
    {
        [XmlElement("what")]
        public ActionEntityWhat[] Whats;
    }

    // Продержаться Amount секунд (в зоне Coords; с Accumulate - не умирая)
    [Serializable]
    [XmlType("time")]
    public class Time : Action
    {
        /// <summary>
        /// Inside this namespace the name Time refers to this class, not UnityEngine.Time.
        /// </summary>
        [XmlAttribute("guid")]
        public Guid TimerGuid;

        [XmlAttribute("accumulate")]
        public bool Accumulate;
    }
}
