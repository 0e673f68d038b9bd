/*
 * One day's reward, a BalanceCurrency and an amount, both read as XML attributes.
 */
using System.Xml.Serialization;

// Награда одного дня (data/daily_rewards)
[XmlType("daily_reward")]
public class DailyRewardTemplate
{
    [XmlAttribute("currency")]
    public BalanceCurrency currency;

    [XmlAttribute("amount")]
    public int amount;
}
