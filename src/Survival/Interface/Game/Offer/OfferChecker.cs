/*
 * Decides which shop offers the player sees and keeps their state over time. Timed offers and
 * subscriptions become active when their own conditions hold, while auto offers are drawn by
 * weight, one at a time, from each group. Init loads the saved lists from
 * ParseObjects.instance.CurrentUserOffers, merges in server changes, and then runs CheckOffers
 * once a second on the main thread. Each run activates eligible offers, drops timed and auto
 * offers that ended or no longer qualify, and rebuilds the sorted PresentedOffers for OfferPanel.
 * Purchases arrive through CheckBuyOffer, whose additions to BuyedOffers schedule chained timed
 * offers, and SaveAllOffers writes every list back as a new CurrentUserOffers snapshot.
 */
using System;
using System.Collections.Generic;
using UniRx;
using System.Linq;
using UnityEngine;
using Survival.Incendent;

namespace Survival.Interface.Game.Offer
{

    public class OfferChecker : MonoBehaviour
    {
        /// <summary>
        /// Matches offers by Name alone, so a saved copy and a server copy of the same offer count
        /// as equal; every Contains, Except and Intersect call in this class relies on that rule. A
        /// null argument never equals anything, not even another null.
        /// </summary>
        public class OfferNameComparer : IEqualityComparer<global::Offer>
        {
            public bool Equals(global::Offer x, global::Offer y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                if (x.Name == y.Name)
                {
                    return true;
                }

                return false;
            }


            /// <summary>
            /// Hashes only the Name so the hash agrees with Equals; a null offer or a null Name
            /// hashes to 0.
            /// </summary>
            public int GetHashCode(global::Offer offer)
            {
                if (object.ReferenceEquals(offer, null)) return 0;

                int hashOfferName = offer.Name == null ? 0 : offer.Name.GetHashCode();

                return hashOfferName;
            }
        }

        /// <summary>
        /// Same name-only rule as OfferNameComparer, typed for TimedOffer so it can be passed to
        /// LINQ calls over timed-offer lists.
        /// </summary>
        public class TimedOfferNameComparer : IEqualityComparer<TimedOffer>
        {
            public bool Equals(TimedOffer x, TimedOffer y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                if (x.Name == y.Name)
                {
                    return true;
                }

                return false;
            }


            public int GetHashCode(TimedOffer offer)
            {
                if (object.ReferenceEquals(offer, null)) return 0;

                int hashOfferName = offer.Name == null ? 0 : offer.Name.GetHashCode();

                return hashOfferName;
            }
        }

        /// <summary>
        /// Same name-only rule, typed for Subscription lists.
        /// </summary>
        public class SubscriptionNameComparer : IEqualityComparer<Subscription>
        {
            public bool Equals(Subscription x, Subscription y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                if (x.Name == y.Name)
                {
                    return true;
                }

                return false;
            }


            public int GetHashCode(Subscription offer)
            {
                if (object.ReferenceEquals(offer, null)) return 0;

                int hashOfferName = offer.Name == null ? 0 : offer.Name.GetHashCode();

                return hashOfferName;
            }
        }

        /// <summary>
        /// Same name-only rule, typed for AutoOffer lists and group contents.
        /// </summary>
        public class AutoOfferNameComparer : IEqualityComparer<AutoOffer>
        {
            public bool Equals(AutoOffer x, AutoOffer y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                if (x.Name == y.Name)
                {
                    return true;
                }

                return false;
            }


            public int GetHashCode(AutoOffer offer)
            {
                if (object.ReferenceEquals(offer, null)) return 0;

                int hashOfferName = offer.Name == null ? 0 : offer.Name.GetHashCode();

                return hashOfferName;
            }
        }

        /// <summary>
        /// Same name-only rule for OfferScroll.OfferModel entries.
        /// </summary>
        public class OfferModelComparer : IEqualityComparer<OfferScroll.OfferModel>
        {
            public bool Equals(OfferScroll.OfferModel x, OfferScroll.OfferModel y)
            {
                if (x == null || y == null)
                {
                    return false;
                }

                if (x.Name == y.Name)
                {
                    return true;
                }

                return false;
            }


            public int GetHashCode(OfferScroll.OfferModel offer)
            {
                if (object.ReferenceEquals(offer, null)) return 0;

                int hashOfferName = offer.Name == null ? 0 : offer.Name.GetHashCode();

                return hashOfferName;
            }
        }

        /// <summary>
        /// Orders PresentedOffers. Offers with a Sort value come first in ascending order, and
        /// offers without one follow them. Between two offers without Sort, an AutoOffer goes
        /// before a TimedOffer, and any other pair ties. For example, Sort 2 against Sort 5 gives
        /// -1, and a null Sort against Sort 3 gives 1, so the unsorted offer lands after the sorted
        /// one.
        /// </summary>
        public class OfferSortComparer : IComparer<global::Offer>
        {
            public int Compare(global::Offer x, global::Offer y)
            {
                if (x.Sort == null)
                {
                    if (y.Sort == null)
                    {
                        AutoOffer autoOffer;
                        TimedOffer timedOffer;
                        if (CastHelper.Cast(x, out autoOffer) && CastHelper.Cast(y, out timedOffer))
                        {
                            return -1;
                        }
                        if (CastHelper.Cast(x, out timedOffer) && CastHelper.Cast(y, out autoOffer))
                        {
                            return 1;
                        }
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                // x has a Sort value here, so it goes before any y that lacks one.
                if (y.Sort == null)
                {
                    return -1;
                }
                if (x.Sort == y.Sort)
                {
                    return 0;
                }
                if (x.Sort < y.Sort)
                {
                    return -1;
                }
                if (x.Sort > y.Sort)
                {
                    return 1;
                }
                return 0;
            }
        }

        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        /// <summary>
        /// Handler for BuyedOffers add events. CheckOffers disposes and replaces it on every run,
        /// so only one handler exists, and it holds the time of the latest run.
        /// </summary>
        private IDisposable _buyedOffersAdd;

        private BoolReactiveProperty _notLookedOffers;
        /// <summary>
        /// True while any auto offer or timed offer is active; CheckOffers sets it, and
        /// subscriptions are not counted.
        /// </summary>
        public BoolReactiveProperty HasOffers;
        public GameObject OfferButtonObject;
        public GameObject OfferIndicatorObject;

        /// <summary>
        /// Network time of the first launch, restored by LoadOffers; the AfterStart delays of
        /// offers count from it.
        /// </summary>
        [HideInInspector]
        public DateTime FirstTimeLaunch;
        /// <summary>
        /// Timed offers that TimedOfferCheck has activated and that are still live; entries added
        /// at runtime are the same objects as in CachedTimedOffers.
        /// </summary>
        public List<TimedOffer> CurrentTimedOffers;
        public List<Subscription> CurrentSubscriptions;

        /// <summary>
        /// All known timed offers and subscriptions, active or not; the activation checks scan
        /// these lists on each tick.
        /// </summary>
        public List<TimedOffer> CachedTimedOffers;
        public List<Subscription> CachedSubscriptions;

        /// <summary>
        /// Purchased offers, compared by Name; adding to it triggers CheckChain through the handler
        /// set in CheckOffers.
        /// </summary>
        [HideInInspector]
        public ReactiveCollection<global::Offer> BuyedOffers;
        public List<global::Offer> LookedOffers;
        /// <summary>
        /// Auto offers currently shown; AutoOfferFire ends a group's previous entry before it adds
        /// a new one.
        /// </summary>
        public List<AutoOffer> ActiveAutoOffers;
        /// <summary>
        /// Auto offer groups; each holds its candidate offers, its downtime bounds and the
        /// NextStart time before which no draw happens.
        /// </summary>
        public List<IndividualOffersCollection> CachedAutoOfferLists;
        /// <summary>
        /// Offers whose duration ran out, kept once per name; OneVision offers found here are not
        /// activated again.
        /// </summary>
        public List<global::Offer> ExpiredOffers;



        /// <summary>
        /// Receives the UI updates for selection, scrolling and rewards.
        /// </summary>
        public PanelOfferBuy OfferPanel;
        /// <summary>
        /// Set by Init, so code reading Instance before Init runs gets null.
        /// </summary>
        public static OfferChecker Instance;

        /// <summary>
        /// Index into PresentedOffers of the selected offer; changes to it drive selection, the
        /// scroll buttons and a CheckOffers call through the handler set in Init.
        /// </summary>
        public IntReactiveProperty OfferIndex;

        /// <summary>
        /// The offer the panel shows; the card, ad and reward methods below read it rather than a
        /// parameter.
        /// </summary>
        public ReactiveProperty<global::Offer> SelectedOffer;
        public ReactiveCollection<global::Offer> PresentedOffers;
        /// <summary>
        /// Number of the card interval now running for SelectedOffer, counted from 1, or 0 when the
        /// offer is not bought; CheckCardInterval writes it.
        /// </summary>
        public IntReactiveProperty CardIntervalNum = new IntReactiveProperty();

        /// <summary>
        /// True when time is at least AfterStart seconds past FirstTimeLaunch and lies between
        /// StartTime and EndTime, with both ends included. Example: AfterStart 600 with a first
        /// launch at 12:00 keeps the offer off until 12:10, even if StartTime is earlier.
        /// </summary>
        public bool StartEndTimesCheck(global::Offer offer, DateTime time)
        {
            if (time >= FirstTimeLaunch.Add(TimeSpan.FromSeconds(offer.TimeParams.AfterStart)) && time >= offer.TimeParams.StartTime && offer.TimeParams.EndTime >= time)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true while the offer can still be sold. Rewards without an InStock limit are
        /// skipped, and the first limited reward the player has not yet reached returns true. If
        /// some limited reward exists and every one was reached, the result is false. If no reward
        /// carries a limit, or ValuableRewards is null, the result is true. Example: an item with
        /// InStock 5 gives true while the player owns 3, and false once they own 5.
        /// </summary>
        public bool InstockCheck(global::Offer offer)
        {
            if (offer.ValuableRewards == null)
            {
                return true;
            }
            bool instock = false;
            if (offer.ValuableRewards.Items != null)
            {
                foreach (var item in offer.ValuableRewards.Items)
                {
                    if (item.InStock == null)
                    {
                        continue;
                    }
                    var ownedAmount = MyPlayer.instance.items.GetItemCountByTemplateId(item.name);
                    if (item.InStock != null && item.InStock > ownedAmount)
                    {
                        return true;
                    }
                    instock = true;
                }
            }
            if (offer.ValuableRewards.Money != null)
            {
                foreach (var money in offer.ValuableRewards.Money)
                {
                    if (money.InStock == null)
                    {
                        continue;
                    }
                    // Only GOLD and SAPPHIRE are compared with the balance; any other currency
                    // with a limit is ignored and does not count as reached.
                    switch (money.name)
                    {
                        case "GOLD":
                            if (money.InStock != null && money.InStock > Balance.golds)
                            {
                                return true;
                            }
                            instock = true;
                            break;
                        case "SAPPHIRE":
                            if (money.InStock != null && money.InStock > Balance.crystalEgg)
                            {
                                return true;
                            }
                            instock = true;
                            break;
                    }
                }
            }
            if (offer.ValuableRewards.Pet != null)
            {
                foreach (var pet in offer.ValuableRewards.Pet)
                {
                    if (pet.InStock == null)
                    {
                        continue;
                    }
                    // A limited pet stays available only while it is not yet tamed.
                    var otained = MyPlayer.instance.petCollection.isTame(pet.name);
                    if (pet.InStock != null && pet.InStock > 0 && !otained)
                    {
                        return true;
                    }
                    instock = true;
                }
            }
            if (instock)
            {
                return false;
            }
            return true;


        }

        /// <summary>
        /// Returns the later of the offer's timer end and, for a bought card offer, the card's end,
        /// so a bought card keeps the offer alive through all its intervals.
        /// </summary>
        public DateTime EndTime(global::Offer offer, DateTime time)
        {
            DateTime timerEnd;
            DateTime cardTimerEnd;
            // The card ends at CardStart plus IntervalDuration times Quantity; for example, 86400
            // s times 7 gives a week after purchase. Without a Quantity the card ends at the
            // offer's EndTime. Unbought or cardless offers use MinValue here, so the timer end
            // wins.
            if (BuyedOffers.Contains(offer, new OfferNameComparer()) && offer.Card != null)
            {
                if (offer.Card.Quantity != null)
                {
                    cardTimerEnd = offer.Card.CardStart.AddSeconds(offer.Card.IntervalDuration * offer.Card.Quantity.Value);
                }
                else
                {
                    cardTimerEnd = offer.TimeParams.EndTime;
                }
            }
            else
            {
                cardTimerEnd = DateTime.MinValue;
            }

            // Without a Duration the offer runs to its fixed EndTime. A Duration of about zero
            // yields an end in the year 3000, which acts as no end. Otherwise the offer lasts
            // Duration seconds from ActualStartTime; for example, 3600 s from 10:00 ends at 11:00.
            if (offer.TimeParams.Duration == null)
            {
                timerEnd = offer.TimeParams.EndTime;
            }
            else
            {
                timerEnd = offer.TimeParams.Duration.Value < float.Epsilon ? new DateTime(3000, 1, 1) : offer.TimeParams.ActualStartTime.AddSeconds(offer.TimeParams.Duration.Value);
            }

            if (timerEnd > cardTimerEnd)
            {
                return timerEnd;
            }
            else
            {
                return cardTimerEnd;
            }

        }

        /// <summary>
        /// Time left in the current card interval. CheckCardInterval runs first, so it throws when
        /// SelectedOffer has no Card, and it leaves CardIntervalNum fresh. The interval ends at the
        /// card start plus SelectedOffer's IntervalDuration times CardIntervalNum; for example, a
        /// start at 10:00 with 3600 s intervals in interval 3 ends at 13:00. For an unbought offer
        /// the number is 0, so the end is the start itself.
        /// </summary>
        public TimeSpan EndInterval(global::Offer offer, DateTime time)
        {
            CheckCardInterval();
            DateTime timerEnd;
            if (offer.Card.Quantity != null)
            {
                timerEnd = offer.Card.CardStart.AddSeconds(SelectedOffer.Value.Card.IntervalDuration * CardIntervalNum.Value);
            }
            else
            {
                timerEnd = offer.TimeParams.StartTime.AddSeconds(SelectedOffer.Value.Card.IntervalDuration * CardIntervalNum.Value);
            }

            return timerEnd - time;
        }

        /// <summary>
        /// Negative once EndTime has passed; DurationCheck needs it to be positive.
        /// </summary>
        public TimeSpan LeftDuration(global::Offer offer, DateTime time)
        {
            DateTime timerEnd = EndTime(offer, time);

            return timerEnd - time;
        }

        /// <summary>
        /// Offers with a Duration count from ActualStartTime, which is set when they fire;
        /// fixed-window offers count from StartTime.
        /// </summary>
        public DateTime StartTime(global::Offer offer)
        {
            DateTime timerStart;
            if (offer.TimeParams.Duration == null)
            {
                timerStart = offer.TimeParams.StartTime;
            }
            else
            {
                timerStart = offer.TimeParams.ActualStartTime;
            }

            return timerStart;
        }

        /// <summary>
        /// Negative before the offer has started.
        /// </summary>
        public TimeSpan AfterStartTime(global::Offer offer, DateTime time)
        {
            DateTime timerStart = StartTime(offer);
            return time - timerStart;
        }

        /// <summary>
        /// True while the offer has started and still has time left. On failure, an offer with an
        /// ad limit also gets a new ad delay and loses one from its allowance through
        /// AdsPropertyDelayCountSets. When CheckRemoveOffers calls this method, that happens just
        /// before the offer is dropped.
        /// </summary>
        public bool DurationCheck(global::Offer offer, DateTime time)
        {
            if (AfterStartTime(offer, time) >= TimeSpan.Zero && LeftDuration(offer, time) > TimeSpan.Zero)
            {
                return true;
            }
            else
            {
                if (offer.AdsProperty != null && offer.AdsProperty.Count > 0)
                {
                    AdsPropertyDelayCountSets(offer);
                }
            }
            return false;
        }

        public bool OneBuyCheck(global::Offer offer)
        {
            return offer.OneBuy;
        }

        public bool NoAdsCheck(global::Offer offer)
        {
            return offer.IsNoAds;
        }


        public bool OneVisionCheck(global::Offer offer)
        {
            return offer.OneVision;
        }

        /// <summary>
        /// True when SimpleRewards has at least one item, money or pet entry; CheckBuySimple
        /// applies the same test to SelectedOffer.
        /// </summary>
        public bool SimpleRewardCheck(global::Offer offer)
        {
            if (offer.SimpleRewards == null)
            {
                return false;
            }
            if (offer.SimpleRewards.Items != null && offer.SimpleRewards.Items.Length > 0)
            {
                return true;
            }
            if (offer.SimpleRewards.Money != null && offer.SimpleRewards.Money.Length > 0)
            {
                return true;
            }
            if (offer.SimpleRewards.Pet != null && offer.SimpleRewards.Pet.Length > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a timed offer becomes active now. It is refused when it is already
        /// current, already bought while OneBuy, hidden by the no-ads purchase, a OneVision offer
        /// that has expired, a real-money product the store has not initialised, or out of stock.
        /// Only after all of these pass is the timing checked.
        /// </summary>
        public bool TimedOfferFire(TimedOffer timedOffer, DateTime time)
        {
            if (CurrentTimedOffers.Contains(timedOffer, new TimedOfferNameComparer()))
            {
                return false;
            }
            if (timedOffer.OneBuy && BuyedOffers.Contains(timedOffer, new OfferNameComparer()))
            {
                return false;
            }
            if (timedOffer.IsNoAds && Balance.noAds)
            {
                return false;
            }
            if (timedOffer.OneVision && ExpiredOffers.Contains(timedOffer, new OfferNameComparer()))
            {
                return false;
            }
            if (timedOffer.Currency == Currency.REAL && !MyIAP.instance.GetProductIsInit(timedOffer.Name))
            {
                return false;
            }
            if (!InstockCheck(timedOffer))
            {
                return false;
            }
            // A chained offer ignores its own start and end window. It fires only after the offer
            // named by ChainName has been bought and CurrentChainTime, which CheckChain sets at
            // purchase, has passed. Example: a parent bought at 10:00, with TimeMin 300 and
            // TimeMax 0, lets this offer fire after 10:05.
            if (timedOffer.ChainParams != null && timedOffer.ChainParams.ChainName != string.Empty)
            {
                var chainOffer = BuyedOffers.AsEnumerable().Where(q => q.Name == timedOffer.ChainParams.ChainName).ToList();
                if (chainOffer.Any() && time > timedOffer.ChainParams.CurrentChainTime)
                {
                    return true;
                }
                return false;
            }

            if (StartEndTimesCheck(timedOffer, time))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs when an offer is added to BuyedOffers. Each cached timed offer chained to it gets
        /// CurrentChainTime set to now plus a delay: TimeMin when TimeMax is about zero, otherwise
        /// a random value between TimeMin and TimeMax. The value of now comes from the CheckOffers
        /// run that set up the handler. Only CachedTimedOffers are scanned, so this method does not
        /// set the chain times of subscriptions.
        /// </summary>
        private void CheckChain(DateTime now, global::Offer offer)
        {
            var chainOffers = CachedTimedOffers.AsEnumerable().Where(q => q.ChainParams != null && q.ChainParams.ChainName == offer.Name).ToList();
            foreach (var timedOffer in chainOffers)
            {
                var seconds = Math.Abs(timedOffer.ChainParams.TimeMax) < float.Epsilon ? timedOffer.ChainParams.TimeMin : UnityEngine.Random.Range(timedOffer.ChainParams.TimeMin, timedOffer.ChainParams.TimeMax);
                timedOffer.ChainParams.CurrentChainTime = now.AddSeconds(seconds);
            }

        }

        /// <summary>
        /// Activates each cached timed offer that passes TimedOfferFire. Its timer starts now, and
        /// it joins CurrentTimedOffers while also staying in the cache. The Contains test in
        /// TimedOfferFire keeps it from being added twice.
        /// </summary>
        private void TimedOfferCheck()
        {
            DateTime now = MyNetworkTime.Instance.GetTimeUTC();
            foreach (TimedOffer timedOffer in CachedTimedOffers)
            {
                if (TimedOfferFire(timedOffer, now))
                {
                    timedOffer.TimeParams.ActualStartTime = now;
                    timedOffer.ActiveNow = true;
                    CurrentTimedOffers.Add(timedOffer);
                }
            }
        }

        /// <summary>
        /// Applies the same gates as TimedOfferFire, and also rejects offers already in
        /// ActiveAutoOffers. A global delay applies as well: nothing fires until Offers.AfterStart
        /// seconds after the first launch, on top of the offer's own AfterStart in
        /// StartEndTimesCheck. Auto offers have no chain handling.
        /// </summary>
        public bool AutoOfferConditionsCheck(AutoOffer offer, DateTime time)
        {
            if (Balance.noAds && offer.IsNoAds)
            {
                return false;
            }
            if (offer.OneBuy && BuyedOffers.Contains(offer, new OfferNameComparer()))
            {
                return false;
            }
            if (offer.OneVision && ExpiredOffers.Contains(offer, new OfferNameComparer()))
            {
                return false;
            }
            if (ActiveAutoOffers.Contains(offer, new AutoOfferNameComparer()))
            {
                return false;
            }
            if (offer.Currency == Currency.REAL && !MyIAP.instance.GetProductIsInit(offer.Name))
            {
                return false;
            }
            if (!InstockCheck(offer))
            {
                return false;
            }

            if (time < FirstTimeLaunch.AddSeconds(ParseObjects.instance.Offers.AfterStart))
            {
                return false;
            }

            if (StartEndTimesCheck(offer, time))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws at most one auto offer from a group once its NextStart has passed. Candidates are
        /// collected with running weight totals. The group's current offer is still in
        /// ActiveAutoOffers during that test, so it cannot win the new draw. That offer is then
        /// ended even when no candidate qualifies; in that case NextStart stays unchanged, so the
        /// draw repeats on the next check.
        /// </summary>
        public void AutoOfferFire(IndividualOffersCollection collection, DateTime time)
        {
            if (time < collection.NextStart)
            {
                return;
            }
            float currentWeight = 0;
            List<float> probabilityOffersList = new List<float>();
            List<AutoOffer> availableOffers = new List<AutoOffer>();

            foreach (AutoOffer offer in collection.IndividualAutoOffers)
            {
                if (AutoOfferConditionsCheck(offer, time))
                {
                    // Running totals: weights 2, 3 and 5 give 2, 5 and 10.
                    float newWeight = currentWeight + offer.Weight;
                    availableOffers.Add(offer);
                    probabilityOffersList.Add(newWeight);
                    currentWeight = newWeight;
                }
            }
            // Only the first offer of this group found in ActiveAutoOffers is ended.
            List<AutoOffer> wasActiveOffer = collection.IndividualAutoOffers.Intersect(ActiveAutoOffers, new AutoOfferNameComparer()).ToList();
            if (wasActiveOffer.Any())
            {
                var offer = wasActiveOffer.First();
                offer.ActiveNow = false;
                ActiveAutoOffers.Remove(offer);
            }
            // Random.Range on floats can return either end, so the roll lies from 0 up to the
            // total, and the search below always stops inside the list. A roll of 6.1 passes 2 and
            // 5 and stops at index 2, the offer with weight 5. A roll of exactly 2 picks index 0.
            float choisePosition = UnityEngine.Random.Range(0f, currentWeight);
            if (probabilityOffersList.Count < 1)
            {
                return;
            }
            int i = 0;
            while (choisePosition > probabilityOffersList[i]) { i++; }
            availableOffers[i].ActiveNow = true;
            availableOffers[i].TimeParams.ActualStartTime = MyNetworkTime.Instance.GetTimeUTC();
            // choisePosition is reused here as the downtime: DownTimeMin when DownTimeMax is about
            // zero, otherwise a random value between the two.
            choisePosition = collection.DownTimeMax < float.Epsilon ? collection.DownTimeMin : UnityEngine.Random.Range(collection.DownTimeMin, collection.DownTimeMax);
            // A fixed-window offer reopens the draw at its EndTime, with no downtime added. An
            // offer with a Duration reopens it at its start plus Duration plus downtime; for
            // example, 10:00 plus 3600 s plus 600 s gives 11:10.
            if (availableOffers[i].TimeParams.Duration == null)
            {
                collection.NextStart = availableOffers[i].TimeParams.EndTime;
            }
            else
            {
                collection.NextStart = availableOffers[i].TimeParams.ActualStartTime.AddSeconds(availableOffers[i].TimeParams.Duration.Value).AddSeconds(choisePosition);
            }

            ActiveAutoOffers.Add(availableOffers[i]);
        }

        /// <summary>
        /// Runs one draw per group, with a single timestamp shared by all groups.
        /// </summary>
        private void AutoOfferCheck()
        {
            DateTime now = MyNetworkTime.Instance.GetTimeUTC();
            foreach (var autoOfferGroup in CachedAutoOfferLists)
                AutoOfferFire(autoOfferGroup, now);

        }

        /// <summary>
        /// Works like TimedOfferFire but with fewer gates. There is no OneBuy or OneVision test,
        /// and the store product must be initialised whatever the currency. A chained subscription
        /// needs its ChainName offer to be bought and its CurrentChainTime to have passed.
        /// </summary>
        public bool SubscriptionFire(Subscription subscription, DateTime time)
        {
            if (CurrentSubscriptions.Contains(subscription, new SubscriptionNameComparer()))
            {
                return false;
            }
            if (subscription.IsNoAds && Balance.noAds)
            {
                return false;
            }
            if (!MyIAP.instance.GetProductIsInit(subscription.Name))
            {
                return false;
            }
            if (!InstockCheck(subscription))
            {
                return false;
            }
            if (subscription.ChainParams != null && subscription.ChainParams.ChainName != string.Empty)
            {
                var chainOffer = BuyedOffers.AsEnumerable().Where(q => q.Name == subscription.ChainParams.ChainName).ToList();
                if (chainOffer.Any() && time > subscription.ChainParams.CurrentChainTime)
                {
                    return true;
                }
                return false;
            }
            if (StartEndTimesCheck(subscription, time))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Activates the eligible cached subscriptions. CheckOffers runs no removal pass over
        /// CurrentSubscriptions, so within this class a subscription stays current once it is
        /// added.
        /// </summary>
        private void SubscriptionsCheck()
        {
            DateTime now = MyNetworkTime.Instance.GetTimeUTC();
            foreach (Subscription subscription in CachedSubscriptions)
            {
                if (SubscriptionFire(subscription, now))
                {
                    subscription.TimeParams.ActualStartTime = now;
                    subscription.ActiveNow = true;
                    CurrentSubscriptions.Add(subscription);
                }
            }
        }

        /// <summary>
        /// Marks the interval as claimed; ClaimButtonStateCheck then reports Locked for that
        /// interval.
        /// </summary>
        public void ClaimCard(global::Offer offer, int number)
        {
            offer.Card.ClaimedIntervals.Add(number);
        }

        /// <summary>
        /// Collects the card rewards tagged with the given interval number. If there are none, it
        /// steps down one interval at a time until it finds a non-empty one, and it stops after
        /// interval 1. Example: asked for 4 with rewards only at 1, it tries 4, 3 and 2, then
        /// returns the rewards of interval 1. Asked for 0, it returns only the rewards of interval
        /// 0, possibly none. The three outputs are never null.
        /// </summary>
        public void CheckCard(global::Offer offer, int number, out ShopTemplateActionsItems[] items, out ShopTemplateActionsMoney[] moneys, out ShopTemplateActionsPet[] pets)
        {
            do
            {

                if (offer.Card.Items == null)
                {
                    items = new ShopTemplateActionsItems[0];
                }
                else
                {
                    items = offer.Card.Items.AsEnumerable().Where(q => q.IntervalNumber == number).ToArray();
                }

                if (offer.Card.Money == null)
                {
                    moneys = new ShopTemplateActionsMoney[0];
                }
                else
                {
                    moneys = offer.Card.Money.AsEnumerable().Where(q => q.IntervalNumber == number).ToArray();
                }

                if (offer.Card.Pet == null)
                {
                    pets = new ShopTemplateActionsPet[0];
                }
                else
                {
                    pets = offer.Card.Pet.AsEnumerable().Where(q => q.IntervalNumber == number).ToArray();
                }

                // The decrement comes after the lookup, so when number was 1 the method returns
                // the result for interval 1 without trying 0.
                number--;

                if (number <= 0)
                {
                    return;
                }
            }
            while (items.Length == 0 && moneys.Length == 0 && pets.Length == 0);
        }
        /// <summary>
        /// A card with a Quantity counts from its purchase time, CardStart; a card without one
        /// counts from the offer's StartTime.
        /// </summary>
        public DateTime CardStartTime(global::Offer offer)
        {
            DateTime timerStart;
            if (offer.Card.Quantity == null)
            {
                timerStart = offer.TimeParams.StartTime;
            }
            else
            {
                timerStart = offer.Card.CardStart;
            }

            return timerStart;
        }

        public TimeSpan CardAfterStartTime(global::Offer offer, DateTime time)
        {
            DateTime timerStart = CardStartTime(offer);
            return time - timerStart;
        }

        /// <summary>
        /// Returns the smallest n of 1 or more for which n times IntervalDuration is at least the
        /// time since the card start, which is the 1-based number of the interval now running.
        /// Example: with 86400 s intervals, 1.5 days elapsed gives 2, exactly 1 day gives 1, and
        /// any time before the start gives 1. It reads SelectedOffer rather than a parameter.
        /// </summary>
        public int GetInterval()
        {
            TimeSpan cardLeftDuration = CardAfterStartTime(SelectedOffer.Value, MyNetworkTime.Instance.GetTimeUTC());

            int number = 1;
            while (TimeSpan.FromSeconds(SelectedOffer.Value.Card.IntervalDuration * number) < cardLeftDuration)
            {
                number++;
            }

            return number;
        }

        /// <summary>
        /// Throws when SelectedOffer has no Card. An unbought offer gets interval 0 and a bought
        /// one gets its running interval. A change to CardIntervalNum calls
        /// OfferPanel.UpdateSelectOffer through the handler set in Init.
        /// </summary>
        public void CheckCardInterval()
        {
            if (SelectedOffer.Value.Card == null)
            {
                throw new Exception("There is no Card!");
            }
            if (!BuyedOffers.Contains(SelectedOffer.Value, new OfferNameComparer()))
            {
                CardIntervalNum.Value = 0;
                return;
            }
            int number = GetInterval();
            CardIntervalNum.Value = number;
        }

        /// <summary>
        /// For an auto offer, schedules the next draw of the first group that holds it by name, at
        /// now plus that group's downtime (DownTimeMin, or a random value up to DownTimeMax). This
        /// replaces the NextStart that AutoOfferFire set, so a bought or removed offer is followed
        /// by a new draw after the downtime rather than at its planned end. Non-auto offers return
        /// at once.
        /// </summary>
        private void ResetAutoOfferList(global::Offer offer)
        {

            AutoOffer off;
            if (!CastHelper.Cast(offer, out off))
            {
                return;
            }
            var groupList = CachedAutoOfferLists.Where(q => q.IndividualAutoOffers.Contains(off, new AutoOfferNameComparer())).ToList();
            if (groupList.Any())
            {
                var pos = groupList[0].DownTimeMax < float.Epsilon ? groupList[0].DownTimeMin : UnityEngine.Random.Range(groupList[0].DownTimeMin, groupList[0].DownTimeMax);
                groupList[0].NextStart = MyNetworkTime.Instance.GetTimeUTC().AddSeconds(pos);
            }
        }

        /// <summary>
        /// Records a purchase. For an auto offer the group is rescheduled and ActualStartTime
        /// becomes MinValue. A cardless offer with a positive Duration then ends at MinValue plus
        /// Duration, fails DurationCheck, and is dropped on the next check. The offer is added to
        /// BuyedOffers once per name, which fires CheckChain, and then the state is saved.
        /// </summary>
        public void CheckBuyOffer(global::Offer buyedOffer)
        {
            TimedOffer timedOffer;
            if (!CastHelper.Cast(buyedOffer, out timedOffer))
            {
                ResetAutoOfferList(buyedOffer);
                AutoOffer autoOffer;
                if (CastHelper.Cast(buyedOffer, out autoOffer))
                {
                    autoOffer.TimeParams.ActualStartTime = DateTime.MinValue;
                }
            }
            if (!BuyedOffers.Contains(buyedOffer, new OfferNameComparer()))
            {
                BuyedOffers.Add(buyedOffer);
            }

            // Every purchase of a card offer, first or repeated, restarts the card from now.
            if (buyedOffer.Card != null)
            {
                buyedOffer.Card.CardStart = MyNetworkTime.Instance.GetTimeUTC();
            }

            SaveAllOffers();

        }

        /// <summary>
        /// True when SelectedOffer exists and has at least one simple reward entry;
        /// GetGoodsCollections uses it to choose between SimpleRewards and ValuableRewards.
        /// </summary>
        private bool CheckBuySimple()
        {
            if (Instance.SelectedOffer.Value == null)
            {
                return false;
            }
            if (Instance.SelectedOffer.Value.SimpleRewards == null)
            {
                return false;
            }
            if ((Instance.SelectedOffer.Value.SimpleRewards.Items?.Length ?? 0) + (Instance.SelectedOffer.Value.SimpleRewards.Money?.Length ?? 0) + (Instance.SelectedOffer.Value.SimpleRewards.Pet?.Length ?? 0) == 0)
            {
                return false;
            }

            return true;
        }

        #region AdsStuff


        /// <summary>
        /// Handles an ad that has been shown for an offer. The rewards are worked out first, which
        /// for a card offer also claims intervals. It then logs analytics, counts the view against
        /// the ad allowance and sets the next delay, and records an atomic spend with the player's
        /// position and the offer's currency and cost. Last, it shows the reward panel. Apart from
        /// the reward lookup, all of these steps read SelectedOffer rather than the argument.
        /// </summary>
        public void OnAdsShow(global::Offer offer)
        {
            ShopTemplateActionsItems[] items;
            ShopTemplateActionsMoney[] moneys;
            ShopTemplateActionsPet[] pets;
            GetGoodsCollections(offer, out items, out moneys, out pets);

            MyAnalytics.OfferStatistic("ADS", Instance.SelectedOffer.Value.Name);
            MyAnalytics.ViewShowAds("Offer", "Free_" + Instance.SelectedOffer.Value.Name);
            Instance.AdsPropertyDelayCountSets(Instance.SelectedOffer.Value);
            AtomicActionChecker.AddAction(new AtomicSpend{
                Position = new Coordinate{
                    X = SceneIsland.instance.player.position.x,
                    Z = SceneIsland.instance.player.position.z
                },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                From = new ActionEntityWhereFromOffer {
                    Name = Instance.SelectedOffer.Value.Currency.ToString()
                },
                What = new ActionEntityWhatCurrency
                {
                    Name = Instance.SelectedOffer.Value.Currency.ToString(),
                    Subtype = Instance.SelectedOffer.Value.Currency,
                    Amount = Instance.SelectedOffer.Value.Cost
                }
            });
            OfferPanel.RewardPanel.Show(items, moneys, pets, Instance.SelectedOffer.Value.Currency, new ActionEntityWhereFromOffer
            {
                Name = Instance.SelectedOffer.Value.Name
            });
            OfferPanel.UpdateBuyOffer();
        }

        /// <summary>
        /// Keeps every action that has no Weight and adds exactly one weighted action, chosen by a
        /// roulette draw over the running totals. Example: A unweighted, B with weight 1 and C with
        /// weight 3 give totals 1 and 4, and a roll of 2.5 yields A and C. A null array gives an
        /// empty result.
        /// </summary>
        private T[] RandomReward<T>(T[] actions) where T : ShopTemplateAction
        {
            List<T> simpleActions = new List<T>();
            if (actions == null)
            {
                return simpleActions.ToArray();
            }
            float currentWeight = 0;
            List<float> probabilityActionsList = new List<float>();
            List<T> weightedActions = new List<T>();
            foreach (var action in actions)
            {
                if (action.Weight == null)
                {
                    simpleActions.Add(action);
                    continue;
                }
                float newWeight = currentWeight + action.Weight.Value;
                probabilityActionsList.Add(newWeight);
                weightedActions.Add(action);
                currentWeight = newWeight;
            }
            if (probabilityActionsList.Count > 0)
            {
                float choisePosition = UnityEngine.Random.Range(0f, currentWeight);
                int i = 0;
                while (choisePosition > probabilityActionsList[i]) { i++; }
                simpleActions.Add(weightedActions[i]);
            }
            return simpleActions.ToArray();
        }

        /// <summary>
        /// Produces the rewards to grant, split by type. A card offer pays interval 0 first and
        /// claims interval 0 even when it is empty. If interval 0 holds nothing, the running
        /// interval from GetInterval is looked up with the downward fallback of CheckCard and
        /// claimed under its own number. Any other offer draws, through RandomReward, from
        /// SelectedOffer's simple rewards when it has any, and otherwise from its valuable rewards.
        /// </summary>
        public void GetGoodsCollections(global::Offer offer, out ShopTemplateActionsItems[] items, out ShopTemplateActionsMoney[] moneys, out ShopTemplateActionsPet[] pets)
        {
            if (offer.Card != null)
            {
                Instance.CheckCard(offer, 0, out items, out moneys, out pets);
                Instance.ClaimCard(offer, 0);
                if (!items.Any() && !moneys.Any() && !pets.Any())
                {
                    int number = Instance.GetInterval();
                    Instance.CheckCard(offer, number, out items, out moneys, out pets);
                    Instance.ClaimCard(offer, number);
                }

            }
            else
            {
                ShopTemplateAction[] actions;
                if (CheckBuySimple())
                {
                    List<ShopTemplateAction> itemActions = Instance.SelectedOffer.Value.SimpleRewards.Items != null ? new List<ShopTemplateAction>(Instance.SelectedOffer.Value.SimpleRewards.Items) : new List<ShopTemplateAction>();
                    List<ShopTemplateAction> moneyActions = Instance.SelectedOffer.Value.SimpleRewards.Money != null ? new List<ShopTemplateAction>(Instance.SelectedOffer.Value.SimpleRewards.Money) : new List<ShopTemplateAction>();
                    List<ShopTemplateAction> petActions = Instance.SelectedOffer.Value.SimpleRewards.Pet != null ? new List<ShopTemplateAction>(Instance.SelectedOffer.Value.SimpleRewards.Pet) : new List<ShopTemplateAction>();
                    actions = RandomReward(itemActions.Union(moneyActions).Union(petActions).ToArray());
                }
                else
                {
                    List<ShopTemplateAction> itemActions = Instance.SelectedOffer.Value.ValuableRewards.Items != null ? new List<ShopTemplateAction>(Instance.SelectedOffer.Value.ValuableRewards.Items) : new List<ShopTemplateAction>();
                    List<ShopTemplateAction> moneyActions = Instance.SelectedOffer.Value.ValuableRewards.Money != null ? new List<ShopTemplateAction>(Instance.SelectedOffer.Value.ValuableRewards.Money) : new List<ShopTemplateAction>();
                    List<ShopTemplateAction> petActions = Instance.SelectedOffer.Value.ValuableRewards.Pet != null ? new List<ShopTemplateAction>(Instance.SelectedOffer.Value.ValuableRewards.Pet) : new List<ShopTemplateAction>();
                    actions = RandomReward(itemActions.Union(moneyActions).Union(petActions).ToArray());
                }
                List<ShopTemplateActionsPet> petList = new List<ShopTemplateActionsPet>();
                List<ShopTemplateActionsItems> itemList = new List<ShopTemplateActionsItems>();
                List<ShopTemplateActionsMoney> moneyList = new List<ShopTemplateActionsMoney>();
                // Each action goes into the output array that matches its runtime type; an action
                // of none of the three types is dropped.
                foreach (var action in actions)
                {
                    if (action is ShopTemplateActionsItems)
                    {
                        itemList.Add(action as ShopTemplateActionsItems);
                    }
                    if (action is ShopTemplateActionsMoney)
                    {
                        moneyList.Add(action as ShopTemplateActionsMoney);
                    }
                    if (action is ShopTemplateActionsPet)
                    {
                        petList.Add(action as ShopTemplateActionsPet);
                    }
                }
                items = itemList.ToArray();
                moneys = moneyList.ToArray();
                pets = petList.ToArray();
            }
        }
        #endregion


        /// <summary>
        /// Merges new server offers into the cached lists by name. Server timed offers and
        /// subscriptions that are absent from the saved current lists are appended, and server auto
        /// groups missing from the saved cache are added. Then each cached group gains the server
        /// auto offers it lacks. Offers a group already has keep their objects and state here, and
        /// UpdateOffersInCache refreshes them.
        /// </summary>
        private void AddNewOffersToCache()
        {
            var timedOffers = ParseObjects.instance.Offers.CommonDateOffers.Except(ParseObjects.instance.CurrentUserOffers.CurrentTimedOffers, new TimedOfferNameComparer());
            foreach (TimedOffer timedOffer in timedOffers)
            {
                CachedTimedOffers.Add(timedOffer);
            }

            var subscriptions = ParseObjects.instance.Offers.Subscriptions.Except(ParseObjects.instance.CurrentUserOffers.CurrentSubscriptions, new SubscriptionNameComparer());
            foreach (Subscription subscription in subscriptions)
            {
                CachedSubscriptions.Add(subscription);
            }

            var individualOffersCollections = ParseObjects.instance.Offers.AutoOfferLists.Except(ParseObjects.instance.CurrentUserOffers.CachedAutoOfferLists, new IndividualOffersCollectionComparer());

            foreach (var autoOfferGroup in individualOffersCollections)
            {
                CachedAutoOfferLists.Add(autoOfferGroup);
            }

            // The server group is looked up by name through the Offers indexer; a group with no
            // server counterpart is left as it is.
            foreach (var itemGroup in CachedAutoOfferLists)
            {
                var newServerGroup = ParseObjects.instance.Offers[itemGroup.Name];
                if (newServerGroup == null)
                {
                    continue;
                }
                var exceptAutoOffers = newServerGroup.IndividualAutoOffers.Except(itemGroup.IndividualAutoOffers, new AutoOfferNameComparer());
                foreach (var autoOffer in exceptAutoOffers)
                {
                    itemGroup.IndividualAutoOffers.Add(autoOffer);
                }
            }

        }

        /// <summary>
        /// Refreshes cached offers with the server copy of the same name through
        /// UpdateOfferVersion. The cached timed offers and each group's auto offers are refreshed
        /// first, and then CurrentTimedOffers and ActiveAutoOffers are refreshed from the updated
        /// cache. That order passes server data on to the active entries even when they are
        /// separate objects from the cached ones.
        /// </summary>
        private void UpdateOffersInCache()
        {
            var updateOffers = CachedTimedOffers.Intersect(ParseObjects.instance.Offers.CommonDateOffers, new TimedOfferNameComparer());
            foreach (var offer in updateOffers)
            {
                offer.UpdateOfferVersion(ParseObjects.instance.Offers.CommonDateOffers.ToList().Find((x) => { return x.Name == offer.Name; }));
            }

            foreach (var itemGroup in CachedAutoOfferLists)
            {
                var newServerGroup = ParseObjects.instance.Offers[itemGroup.Name];
                if (newServerGroup == null)
                {
                    continue;
                }
                var updateOff = itemGroup.IndividualAutoOffers.Intersect(newServerGroup.IndividualAutoOffers, new AutoOfferNameComparer());
                foreach (var oldAutoOffer in updateOff)
                {
                    oldAutoOffer.UpdateOfferVersion(ParseObjects.instance.Offers[itemGroup.Name].IndividualAutoOffers.Find((x) => { return x.Name == oldAutoOffer.Name; }));
                }
            }

            foreach (var offer in CurrentTimedOffers)
            {
                offer.UpdateOfferVersion(CachedTimedOffers.Find((x) => { return x.Name == offer.Name; }));
            }
            var autoOffersList = new List<AutoOffer>();
            foreach (var autoGroup in CachedAutoOfferLists)
            {
                autoOffersList.AddRange(autoGroup.IndividualAutoOffers);
            }
            foreach (var offer in ActiveAutoOffers)
            {
                offer.UpdateOfferVersion(autoOffersList.Find((x) => { return x.Name == offer.Name; }));
            }

        }

        /// <summary>
        /// Copies each saved array into a new list, so adding or removing entries here leaves the
        /// snapshot's arrays unchanged, while the offer objects themselves are shared. On the first
        /// run FirstLaunch is MinValue, and it is set to the current time in the saved object too.
        /// The server merge runs only when CurrentUserOffers.CheckVersion returns true.
        /// </summary>
        private void LoadOffers()
        {
            CurrentUserOffers currentOffers = ParseObjects.instance.CurrentUserOffers;
            BuyedOffers = new ReactiveCollection<global::Offer>(currentOffers.BuyedOffers);
            LookedOffers = new List<global::Offer>(currentOffers.LookedOffers);
            ActiveAutoOffers = new List<AutoOffer>(currentOffers.ActiveAutoOffers);
            CachedAutoOfferLists = new List<IndividualOffersCollection>(currentOffers.CachedAutoOfferLists);
            CachedTimedOffers = new List<TimedOffer>(currentOffers.CachedTimedOffers);
            CachedSubscriptions = new List<Subscription>(currentOffers.CachedSubscriptions);
            ExpiredOffers = new List<global::Offer>(currentOffers.ExpiredOffers);
            CurrentTimedOffers = new List<TimedOffer>(currentOffers.CurrentTimedOffers);
            CurrentSubscriptions = new List<Subscription>(currentOffers.CurrentSubscriptions);

            if (currentOffers.FirstLaunch == DateTime.MinValue)
            {
                currentOffers.FirstLaunch = MyNetworkTime.Instance.GetTimeUTC();
            }
            FirstTimeLaunch = currentOffers.FirstLaunch;

            if (CurrentUserOffers.CheckVersion(ParseObjects.instance.CurrentUserOffers, ParseObjects.instance.Offers))
            {
                AddNewOffersToCache();
                UpdateOffersInCache();
            }

        }

        #region AdsProperties

        /// <summary>
        /// Starts a new ad period when Period is positive and now has passed ResetTime. The
        /// allowance CurrentCount refills to Count, and the next reset is Period seconds away.
        /// Example: Period 86400 and Count 3 give three per day, counted from the first check after
        /// the previous reset.
        /// </summary>
        private void SetAds(global::Offer offer, DateTime now)
        {
            if (offer.AdsProperty == null)
            {
                return;
            }
            if (offer.AdsProperty.Period > float.Epsilon)
            {
                if (now > offer.AdsProperty.ResetTime)
                {
                    offer.AdsProperty.SetTime = now;
                    offer.AdsProperty.ResetTime = now.AddSeconds(offer.AdsProperty.Period);
                    offer.AdsProperty.CurrentCount = offer.AdsProperty.Count;
                }
            }
        }

        /// <summary>
        /// Sets DelayStop to now plus Delay, or plus a random value between Delay and DelayMax when
        /// DelayMax is positive. It then takes one from CurrentCount without going below 0.
        /// </summary>
        public void AdsPropertyDelayCountSets(global::Offer offer)
        {
            if (offer.AdsProperty == null)
            {
                return;
            }

            DateTime now = MyNetworkTime.Instance.GetTimeUTC();
            var delay = offer.AdsProperty.DelayMax > float.Epsilon ? UnityEngine.Random.Range(offer.AdsProperty.Delay, offer.AdsProperty.DelayMax) : offer.AdsProperty.Delay;
            offer.AdsProperty.DelayStop = now.AddSeconds(delay);
            if (offer.AdsProperty.CurrentCount > 0)
            {
                offer.AdsProperty.CurrentCount--;
            }
        }

        /// <summary>
        /// For a SelectedOffer with an ad limit (Count above 0), returns true while the allowance
        /// is used up or DelayStop is still at least one second away. It returns false once the
        /// delay is within one second of ending. Offers without AdsProperty, or with Count 0, give
        /// false.
        /// </summary>
        public bool CheckDelayDuration()
        {

            if (SelectedOffer.Value.AdsProperty == null)
            {
                return false;
            }
            if (SelectedOffer.Value.AdsProperty.Count > 0)
            {
                if (SelectedOffer.Value.AdsProperty.CurrentCount < 1)
                {
                    return true;
                }
                if (SelectedOffer.Value.AdsProperty.DelayStop - MyNetworkTime.Instance.GetTimeUTC() < TimeSpan.FromSeconds(1))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Filters a list of active offers in five passes, each walking backwards so that RemoveAt
        /// does not skip the next entry. Removed offers are deactivated, and for auto offers the
        /// group is rescheduled through ResetAutoOfferList. Only offers whose time ran out go into
        /// ExpiredOffers, so the other removals do not block a later activation through OneVision.
        /// </summary>
        private void CheckRemoveOffers<T>(List<T> offerList, DateTime now) where T : global::Offer
        {
            for (int i = offerList.Count - 1; i > -1; i--)
            {
                if (!DurationCheck(offerList[i], now))
                {
                    if (!ExpiredOffers.Contains(offerList[i], new OfferNameComparer())) ExpiredOffers.Add(offerList[i]);
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }
            // Ad-limited offers not flagged ViewOffer leave once their allowance is used up.
            for (int i = offerList.Count - 1; i > -1; i--)
            {
                if (offerList[i].AdsProperty != null && !offerList[i].AdsProperty.ViewOffer && offerList[i].AdsProperty.Count > 0 && offerList[i].AdsProperty.CurrentCount < 1)
                {
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }
            // An out-of-stock offer with ad settings stays listed and only gets a new delay and
            // one less allowance, on every check while it stays out of stock. An out-of-stock
            // offer without ad settings is removed.
            for (int i = offerList.Count - 1; i > -1; i--)
            {
                if (!InstockCheck(offerList[i]))
                {
                    if (offerList[i].AdsProperty != null)
                    {
                        AdsPropertyDelayCountSets(offerList[i]);
                    }
                    else
                    {
                        ResetAutoOfferList(offerList[i]);
                        offerList[i].ActiveNow = false;
                        offerList.RemoveAt(i);
                    }
                }
            }
            for (int i = offerList.Count - 1; i > -1; i--)
            {
                if (Balance.noAds && offerList[i].IsNoAds)
                {
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }
            // A bought OneBuy offer leaves unless it has a Card. A card offer stays listed, and
            // DurationCheck keeps it until the card's last interval ends.
            for (int i = offerList.Count - 1; i > -1; i--)
            {
                if (offerList[i].OneBuy && BuyedOffers.Contains(offerList[i], new OfferNameComparer()) && offerList[i].Card == null)
                {
                    ResetAutoOfferList(offerList[i]);
                    offerList[i].ActiveNow = false;
                    offerList.RemoveAt(i);
                }
            }


        }

        /// <summary>
        /// Chooses the button action for SelectedOffer. Cardless or unbought offers get Buy. For a
        /// bought card, the result is Locked when the running interval is already claimed, Buy once
        /// the interval number reaches Quantity, and Claim otherwise. Example: Quantity 7 gives
        /// Claim in intervals 1 to 6 and Buy from interval 7 if that interval was not claimed.
        /// </summary>
        public ClaimButtonState ClaimButtonStateCheck()
        {
            if (SelectedOffer.Value.Card == null)
            {
                return ClaimButtonState.Buy;
            }
            if (BuyedOffers.Contains(SelectedOffer.Value, new OfferNameComparer()))
            {
                CheckCardInterval();
                if (SelectedOffer.Value.Card.ClaimedIntervals.Contains(CardIntervalNum.Value))
                {
                    return ClaimButtonState.Locked;
                }
                else
                {
                    if (SelectedOffer.Value.Card.Quantity != null && CardIntervalNum.Value >= SelectedOffer.Value.Card.Quantity.Value)
                    {
                        return ClaimButtonState.Buy;
                    }
                    return ClaimButtonState.Claim;
                }
            }
            return ClaimButtonState.Buy;
        }

        /// <summary>
        /// The per-second update; it does nothing until network time is available. Activation runs
        /// before removal, so an offer that fires and fails a removal test in the same run is never
        /// presented.
        /// </summary>
        public void CheckOffers()
        {
            if (!MyNetworkTime.Instance.isNetworkTime)
            {
                return;
            }
            DateTime now = MyNetworkTime.Instance.GetTimeUTC();
            TimedOfferCheck();
            AutoOfferCheck();
            SubscriptionsCheck();
            CheckRemoveOffers(CurrentTimedOffers, now);
            CheckRemoveOffers(ActiveAutoOffers, now);
            HasOffers.Value = ActiveAutoOffers.Any() || CurrentTimedOffers.Any();
            List<global::Offer> timedOffers = new List<global::Offer>();
            foreach (var offer in CurrentTimedOffers)
            {
                timedOffers.Add(offer);
            }
            List<global::Offer> autoOffers = new List<global::Offer>();
            foreach (var offer in ActiveAutoOffers)
            {
                autoOffers.Add(offer);
            }
            List<global::Offer> subscriptions = new List<global::Offer>();
            foreach (var offer in CurrentSubscriptions)
            {
                subscriptions.Add(offer);
            }

            // Ad periods are refreshed after removal, so only offers that are still listed get
            // their allowance reset.
            foreach (var autoOffer in ActiveAutoOffers)
            {
                SetAds(autoOffer, now);
            }

            foreach (var timedOffer in CurrentTimedOffers)
            {
                SetAds(timedOffer, now);
            }
            // The add handler is replaced on each run, so the time it passes to CheckChain is this
            // run's now.
            if (_buyedOffersAdd != null)
            {
                _buyedOffersAdd.Dispose();
            }
            _buyedOffersAdd = BuyedOffers.ObserveAdd().Subscribe(x =>
            {
                CheckChain(now, x.Value);
            });

            // Union removes duplicates by the offers' default equality. The sorted result becomes
            // a new ReactiveCollection on every run, so anything holding the previous
            // PresentedOffers object will not see later changes.
            List<global::Offer> presentedList = (autoOffers).Union(timedOffers).Union(subscriptions).ToList();
            presentedList.Sort(new OfferSortComparer());
            PresentedOffers = presentedList.ToReactiveCollection();

            // If the selection has vanished, the first offer is selected. Setting OfferIndex
            // notifies only when the value changes, and its handler selects the offer and calls
            // CheckOffers again. When the index was already 0 nothing fires, which is why
            // SelectedOffer is also set directly. An empty list keeps the old selection.
            if (PresentedOffers.Count > 0 && !PresentedOffers.Contains(SelectedOffer.Value, new OfferNameComparer()))
            {
                OfferIndex.Value = 0;
                SelectedOffer.Value = PresentedOffers[OfferIndex.Value];
            }

            OfferPanel.UpdateOfferScroll();
        }

        /// <summary>
        /// Sets Instance and builds SelectedOffer and PresentedOffers, so it must run before the
        /// other offer methods are used. UniRx reactive properties push their current value on
        /// subscribe, so each handler attached here runs once immediately. On that first call the
        /// OfferIndex handler returns, because PresentedOffers is still empty.
        /// </summary>
        public void Init()
        {
            Instance = this;
            LoadOffers();
            SelectedOffer = new ReactiveProperty<global::Offer>();
            SelectedOffer.Subscribe(x =>
            {
                OfferPanel.UpdateSelectOffer();
            });
            if (OfferIndex == null)
            {
                OfferIndex = new IntReactiveProperty();
            }
            PresentedOffers = new ReactiveCollection<global::Offer>();
            // Handles index changes: it sets the scroll arrow states, selects the offer,
            // highlights the matching OfferBox and marks it looked, reruns CheckOffers, scrolls,
            // and plays a click. Indices outside PresentedOffers are ignored.
            OfferIndex.Subscribe(x =>
            {
                if (PresentedOffers == null || PresentedOffers.Count <= x || x < 0)
                {
                    return;
                }
                OfferPanel.ScrollNextButtonSwitch(true);
                OfferPanel.ScrollPrevButtonSwitch(true);
                if (x == PresentedOffers.Count - 1)
                {
                    OfferPanel.ScrollNextButtonSwitch(false);
                }
                if (x == 0)
                {
                    OfferPanel.ScrollPrevButtonSwitch(false);
                }
                SelectedOffer.Value = PresentedOffers[x];
                foreach (OfferBox offer in OfferPanel.OffersScroll.OfferBoxesList)
                {
                    offer.Selected.Value = false;
                }
                OfferBox selectedBox = OfferPanel.OffersScroll.OfferBoxesList.Find((y) => { return y.Index == x; });
                if (selectedBox != null)
                {
                    selectedBox.Selected.Value = true;
                    selectedBox.Looked.Value = true;
                }
                CheckOffers();
                OfferPanel.OffersScroll.ScrollTo(x, 1f);
                ClickSound.instance.PlayClick1();

            });
            CheckOffers();

            CardIntervalNum.Subscribe(x =>
            {
                OfferPanel.UpdateSelectOffer();
            });
            // Runs CheckOffers every second on the main thread regardless of the time scale; the
            // subscription is held in _disposables and ended in OnApplicationQuit.
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
            {
                CheckOffers();

            }).AddTo(_disposables);
        }

        /// <summary>
        /// Searches all cached offers (timed offers, subscriptions and each group's auto offers)
        /// and returns the first whose Name matches, or null.
        /// </summary>
        public global::Offer GetOffer(string name)
        {
            List<global::Offer> offerComboList = new List<global::Offer>();
            foreach (var offer in CachedTimedOffers)
            {
                offerComboList.Add(offer);
            }
            offerComboList = offerComboList.Union(new List<global::Offer>(CachedSubscriptions)).ToList();
            foreach (var autoGroup in CachedAutoOfferLists)
            {
                List<global::Offer> groupOffers = new List<global::Offer>();
                foreach (var offer in autoGroup.IndividualAutoOffers)
                {
                    groupOffers.Add(offer);
                }
                offerComboList = offerComboList.Union(groupOffers).ToList();
            }

            return offerComboList.Find(item => item.Name == name);
        }

        /// <summary>
        /// Builds a new CurrentUserOffers from the live lists, each copied into a fresh array, and
        /// stamps it with the server offers' Version and FirstTimeLaunch. It then stores the
        /// snapshot in ParseObjects.instance.CurrentUserOffers, where LoadOffers reads it from. The
        /// arrays are new but hold the same offer objects.
        /// </summary>
        public void SaveAllOffers()
        {
            CurrentUserOffers currentOffers = new CurrentUserOffers();
            currentOffers.Version = ParseObjects.instance.Offers.Version;

            List<global::Offer> offers = new List<global::Offer>(BuyedOffers.Count);
            for (int i = 0; i < BuyedOffers.Count; i++)
            {
                offers.Add(BuyedOffers[i]);
            }
            currentOffers.BuyedOffers = offers.ToArray();

            offers = new List<global::Offer>(LookedOffers.Count);
            for (int i = 0; i < LookedOffers.Count; i++)
            {
                offers.Add(LookedOffers[i]);
            }
            currentOffers.LookedOffers = offers.ToArray();

            List<AutoOffer> autoOffer = new List<AutoOffer>(ActiveAutoOffers.Count);
            for (int i = 0; i < ActiveAutoOffers.Count; i++)
            {
                autoOffer.Add(ActiveAutoOffers[i]);
            }
            currentOffers.ActiveAutoOffers = autoOffer.ToArray();

            offers = new List<global::Offer>(ExpiredOffers.Count);
            for (int i = 0; i < ExpiredOffers.Count; i++)
            {
                offers.Add(ExpiredOffers[i]);
            }
            currentOffers.ExpiredOffers = offers.ToArray();

            List<TimedOffer> timedOffer = new List<TimedOffer>(CurrentTimedOffers.Count);
            for (int i = 0; i < CurrentTimedOffers.Count; i++)
            {
                timedOffer.Add(CurrentTimedOffers[i]);
            }
            currentOffers.CurrentTimedOffers = timedOffer.ToArray();

            var individualOffers = new List<IndividualOffersCollection>(CachedAutoOfferLists.Count);
            for (int i = 0; i < CachedAutoOfferLists.Count; i++)
            {
                individualOffers.Add(CachedAutoOfferLists[i]);
            }
            currentOffers.CachedAutoOfferLists = individualOffers.ToArray();

            timedOffer = new List<TimedOffer>(CachedTimedOffers.Count);
            for (int i = 0; i < CachedTimedOffers.Count; i++)
            {
                timedOffer.Add(CachedTimedOffers[i]);
            }
            currentOffers.CachedTimedOffers = timedOffer.ToArray();

            var sub = new List<Subscription>(CachedSubscriptions.Count);
            for (int i = 0; i < CachedSubscriptions.Count; i++)
            {
                sub.Add(CachedSubscriptions[i]);
            }
            currentOffers.CachedSubscriptions = sub.ToArray();

            sub = new List<Subscription>(CurrentSubscriptions.Count);
            for (int i = 0; i < CurrentSubscriptions.Count; i++)
            {
                sub.Add(CurrentSubscriptions[i]);
            }
            currentOffers.CurrentSubscriptions = sub.ToArray();


            currentOffers.FirstLaunch = FirstTimeLaunch;

            ParseObjects.instance.CurrentUserOffers = currentOffers;
        }

        /// <summary>
        /// Saves before clearing _disposables, which stops the once-a-second CheckOffers.
        /// </summary>
        private void OnApplicationQuit()
        {
            SaveAllOffers();
            _disposables.Clear();
        }
    }
}
