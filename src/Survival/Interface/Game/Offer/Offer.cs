/*
 * Data class for one offer, filled by XmlSerializer from the offers XML; through XmlInclude a
 * field typed Offer can hold a TimedOffer, AutoOffer or Subscription. Timing, ads, chain, card and
 * interface are separate classes with their own attributes. UpdateOfferVersion merges a newer copy
 * into a stored one: settings come from the newer object, while progress fields in the nested
 * parts are kept.
 */
using System.Globalization;
using System.Xml.Serialization;
using Survival.Interface.Game.Offer;

// Предложение (оффер): цена, награды, время показа, реклама, цепочки и вид окна.
// Лежит в глобальном пространстве имён: OfferChecker зовёт его global::Offer, остальные — через псевдоним.
[XmlInclude(typeof(TimedOffer))]
[XmlInclude(typeof(AutoOffer))]
[XmlInclude(typeof(Subscription))]
[XmlType("offer")]
public class Offer
{
    [XmlAttribute("name")]
    public string Name;

    [XmlIgnore]
    public int? Sort;

    [XmlAttribute("cost")]
    public float Cost;

    [XmlAttribute("old_cost")]
    public float OldCost;

    [XmlAttribute("currency")]
    public Currency Currency;

    [XmlAttribute("one_buy")]
    public bool OneBuy;

    [XmlAttribute("no_ads")]
    public bool IsNoAds;

    [XmlAttribute("one_vision")]
    public bool OneVision;

    [XmlAttribute("active_now")]
    public bool ActiveNow;

    [XmlElement("simple_rewards")]
    public RewardCollection SimpleRewards;

    [XmlElement("valuable_rewards")]
    public RewardCollection ValuableRewards;

    [XmlElement("card")]
    public OfferCard Card;

    [XmlElement("time")]
    public OfferTimeParams TimeParams = new OfferTimeParams();

    [XmlElement("ads")]
    public OfferAdsProperty AdsProperty;

    [XmlElement("chain")]
    public OfferChainParams ChainParams;

    [XmlElement("interface")]
    public OfferInterfaceParams InterfaceParams = new OfferInterfaceParams();

    // XmlSerializer не пишет Nullable в атрибут: пустой атрибут — нет порядка
    [XmlAttribute("sort")]
    public string SortXml
    {
        get { return Sort.HasValue ? Sort.Value.ToString(CultureInfo.InvariantCulture) : null; }
        // Non-numeric text makes int.Parse throw FormatException; invariant culture parses the
        // same on any device locale, e.g. "12" gives 12 and "" gives null.
        set { Sort = string.IsNullOrEmpty(value) ? (int?)null : int.Parse(value, CultureInfo.InvariantCulture); }
    }

    // Новая версия с сервера: берём описание, оставляем то, что накопил игрок (время старта, счётчики, полученные интервалы)
    public virtual void UpdateOfferVersion(Offer offer)
    {
        // Merging an offer into itself or into null does nothing. Name and ActiveNow are never
        // taken from the newer offer.
        if (offer == null || offer == this)
        {
            return;
        }
        Sort = offer.Sort;
        Cost = offer.Cost;
        OldCost = offer.OldCost;
        Currency = offer.Currency;
        OneBuy = offer.OneBuy;
        IsNoAds = offer.IsNoAds;
        OneVision = offer.OneVision;
        // Rewards and interface params are assigned by reference, so both offer objects share
        // those instances afterwards.
        SimpleRewards = offer.SimpleRewards;
        ValuableRewards = offer.ValuableRewards;
        InterfaceParams = offer.InterfaceParams;

        // ActualStartTime is read before TimeParams is replaced; Copy keeps the newer offer's
        // object untouched when the kept start time is written back.
        var actualStart = TimeParams == null ? default(System.DateTime) : TimeParams.ActualStartTime;
        TimeParams = offer.TimeParams == null ? new OfferTimeParams() : offer.TimeParams.Copy();
        TimeParams.ActualStartTime = actualStart;

        // If either side has no ads block, the result is a copy of the newer one or null.
        // Otherwise only the settings change, and CurrentCount, ResetTime, SetTime and DelayStop
        // keep their values.
        if (offer.AdsProperty == null || AdsProperty == null)
        {
            AdsProperty = offer.AdsProperty == null ? null : offer.AdsProperty.Copy();
        }
        else
        {
            AdsProperty.Count = offer.AdsProperty.Count;
            AdsProperty.Period = offer.AdsProperty.Period;
            AdsProperty.Delay = offer.AdsProperty.Delay;
            AdsProperty.DelayMax = offer.AdsProperty.DelayMax;
            AdsProperty.ViewOffer = offer.AdsProperty.ViewOffer;
        }

        // Same rule as ads: CurrentChainTime survives when both sides have a chain.
        if (offer.ChainParams == null || ChainParams == null)
        {
            ChainParams = offer.ChainParams == null ? null : offer.ChainParams.Copy();
        }
        else
        {
            ChainParams.ChainName = offer.ChainParams.ChainName;
            ChainParams.TimeMin = offer.ChainParams.TimeMin;
            ChainParams.TimeMax = offer.ChainParams.TimeMax;
        }

        // When both have a card, CardStart and ClaimedIntervals stay; the reward arrays become
        // shared by reference with the newer card.
        if (offer.Card == null || Card == null)
        {
            Card = offer.Card == null ? null : offer.Card.Copy();
        }
        else
        {
            Card.Items = offer.Card.Items;
            Card.Money = offer.Card.Money;
            Card.Pet = offer.Card.Pet;
            Card.Quantity = offer.Card.Quantity;
            Card.IntervalDuration = offer.Card.IntervalDuration;
        }
    }
}
