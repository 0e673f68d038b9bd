/*
 * A start or completion condition of an Incendent: its actions plus the choice and alloted values.
 * UpdateVersion copies another condition's values in, sharing its Actions list instead of copying
 * it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Survival.Incendent
{
    [Serializable]
    public class Condition
    {

        [XmlAttribute("choice")]
        public int Choice;

        [XmlAttribute("alloted")]
        public bool Alloted;
        [XmlElement("action")]
        public List<Action> Actions;

        public void UpdateVersion(Condition condition)
        {
            Choice = condition.Choice;
            Alloted = condition.Alloted;
            Actions = condition.Actions;
        }
    }
}
