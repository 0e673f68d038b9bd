/*
 * Serializable records of single player actions, each with a time and an X/Z position. XmlInclude
 * on the abstract base lets a field or list typed AtomicAction be written and read as any listed
 * subclass, marked with xsi:type and the subclass XmlType name such as atomic_get; a type not
 * listed there cannot be serialized through such a reference. The subclasses differ only in which
 * entity parts they carry.
 */
using System;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    // Запись журнала действий игрока: когда и где. Из них складывается выполнение условий квестов
    [Serializable]
    [XmlInclude(typeof(AtomicGet)), XmlInclude(typeof(AtomicUse)), XmlInclude(typeof(AtomicDestruction)), XmlInclude(typeof(AtomicAccustom)),
     XmlInclude(typeof(AtomicResurrect)), XmlInclude(typeof(AtomicCallPet)), XmlInclude(typeof(AtomicButton)), XmlInclude(typeof(AtomicDrop)),
     XmlInclude(typeof(AtomicImplement)), XmlInclude(typeof(AtomicSpend)), XmlInclude(typeof(AtomicTime)), XmlInclude(typeof(AtomicEnter)),
     XmlInclude(typeof(AtomicExit)), XmlInclude(typeof(AtomicDeath))]
    public abstract class AtomicAction
    {
        [XmlAttribute("time")]
        public DateTime Time;

        /// <summary>
        /// Only X and Z are stored, so height is not recorded.
        /// </summary>
        [XmlElement("position")]
        public Coordinate Position;
    }

    [Serializable]
    public class Coordinate
    {
        [XmlAttribute("x")]
        public float X;

        [XmlAttribute("z")]
        public float Z;
    }

    [Serializable]
    [XmlType("atomic_get")]
    public class AtomicGet : AtomicAction
    {
        /// <summary>
        /// A get carries what, where from and where with; use drops the with part, destruction
        /// drops the from part, and the rest keep only what.
        /// </summary>
        [XmlElement("what")]
        public ActionEntityWhat What;

        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom From;

        [XmlElement("wherewith")]
        public ActionEntityWhereWith With;
    }

    [Serializable]
    [XmlType("atomic_use")]
    public class AtomicUse : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;

        [XmlElement("wherefrom")]
        public ActionEntityWhereFrom From;
    }

    [Serializable]
    [XmlType("atomic_destruction")]
    public class AtomicDestruction : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;

        [XmlElement("wherewith")]
        public ActionEntityWhereWith With;
    }

    [Serializable]
    [XmlType("atomic_accustom")]
    public class AtomicAccustom : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }

    [Serializable]
    [XmlType("atomic_resurrect")]
    public class AtomicResurrect : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }

    [Serializable]
    [XmlType("atomic_call_pet")]
    public class AtomicCallPet : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }

    [Serializable]
    [XmlType("atomic_button")]
    public class AtomicButton : AtomicAction
    {
        [XmlElement("what")]
        public ActionEntityWhat What;
    }
}
