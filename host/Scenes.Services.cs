/*
 * Fills the service scenes when ServiceParts gets a scene's name. The Boot scene gets the
 * cross-promo banner and two root service objects, UI_Controller its message and slider-menu
 * panels, UI_Option the options menu and the news canvas, and UI_Other the three sound holders and
 * the other popups. A scene listed in Regions that matches no other case gets a music controller.
 * InScene and Take search the named scene's roots, inactive objects included, so a part another
 * area already made is reused rather than made twice; Take also moves a root-level find under the
 * given parent. Most panels are switched off once their references are set, so the scenes start
 * with them hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelteTra.Unity.Api;
using Survival.Interface.Game;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.Pet;
using Survival.Interface.Game.Player;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Shop;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // Services, the options menu, sound and music, news and HUD messages: what their scenes hold.
    public static partial class Scenes
    {
        /// <summary>
        /// Dispatches on the scene name. A name that matches no case and is not in Regions gets
        /// nothing, since Array.IndexOf returns -1 for it.
        /// </summary>
        static partial void ServiceParts(string scene)
        {
            switch (scene)
            {
                case Boot:
                    QuariToBanner();
                    Root<GPGSLogin>("GPGSLogin");
                    Root<PushController>("PushController");
                    break;
                case "UI_Controller":
                    InScene<PanelSystemMsg>(scene, "PanelSystemMsg");
                    var slider = InScene<PanelSliderMenu>(scene, "PanelSliderMenu");
                    // Unity's null comparison is true only when the object has no Animator, so one
                    // is added then; a second pass keeps the existing one.
                    if (slider.GetComponent<Animator>() == null) slider.gameObject.AddComponent<Animator>();
                    // The open and close sprites are new, empty sprites that carry only their
                    // names.
                    slider.spriteOpen = new Sprite { name = "SliderMenuOpen" };
                    slider.spriteClose = new Sprite { name = "SliderMenuClose" };
                    break;
                case "UI_Option":
                    OptionMenu(scene);
                    break;
                case "UI_Other":
                    // Each holder's empty MySound fields are filled by Sounds as soon as the
                    // holder is made.
                    Sounds(Root<MenuSound>("MenuSound"));
                    Sounds(Root<ClickSound>("ClickSound"));
                    Sounds(Root<PlayerSound>("PlayerSound"));
                    OtherPanels();
                    break;
                default:
                    if (Array.IndexOf(Regions, scene) >= 0) Music();
                    break;
            }
        }

        // The cross-promo plug-in's object: its canvas (shown over everything) with the banner and the error panel.
        private static void QuariToBanner()
        {
            var quariTo = Root<QuariTo>("QuariTo");
            quariTo.apiKey = "survival";
            quariTo.gameObject.AddComponent<QuariToExample>();
            GameObject canvasObject = Child(quariTo.gameObject, "QuariToCanvas");
            canvasObject.AddComponent<Canvas>();
            var canvas = canvasObject.AddComponent<QuariToCanvas>();
            canvas.panelBanner = Child(canvasObject, "Banner").AddComponent<QuariToCanvasBanner>();
            // The banner gets a back reference to its canvas. Its button is the transform of a
            // child named Button, cast to RectTransform, and the cast throws if that transform is
            // a plain Transform.
            canvas.panelBanner.parentCanvas = canvas;
            canvas.panelBanner.image = canvas.panelBanner.gameObject.AddComponent<Image>();
            canvas.panelBanner.btnTransform = (RectTransform)Child(canvas.panelBanner.gameObject, "Button").transform;
            canvas.panelException = Child(canvasObject, "Exception").AddComponent<QuariToCanvasException>();
            // Switched off last, once the banner and the error panel hang under it, so the whole
            // canvas starts hidden.
            canvasObject.SetActive(false);
        }

        // The menu (closed): each of its own tabs shows its panel (the other areas' parts put theirs in, or leave
        // them at the scene's root for it to take in) and lights its button's background; the news on a canvas
        // of their own, their indicator on the menu's news button.
        private static void OptionMenu(string scene)
        {
            var option = InScene<PanelOption>(scene, "PanelOption");
            GameObject menu = option.gameObject;
            // Each reference is filled only when it is empty, so values the scene or another
            // area's part already set are kept.
            if (option.TogglesMenu == null) option.TogglesMenu = Child(menu, "TogglesMenu");
            if (option.PlaceHeader == null) option.PlaceHeader = Take<CraftPlaceHeader>(scene, menu, "CraftPlaceHeader");
            option.PlaceHeader.gameObject.SetActive(false);
            // panelGroup grows to at least ten slots and is never shrunk. Null gives ten empty
            // slots; a twelve-slot array stays at twelve with its entries kept.
            Array.Resize(ref option.panelGroup, Math.Max(10, option.panelGroup == null ? 0 : option.panelGroup.Length));
            // GroupBack is sized to match panelGroup, so every tab index has both a panel slot and
            // a background slot.
            Array.Resize(ref option.GroupBack, option.panelGroup.Length);
            // The seven panel types fill indexes 0 to 6 in this order; slots from 7 upward are
            // left as they are.
            Type[] panels = { typeof(PanelPlayer), typeof(PanelInventory), typeof(PanelPet), typeof(PanelCraft), typeof(PanelShop), typeof(PanelMap), typeof(PanelSettings) };
            for (int i = 0; i < panels.Length; i++)
            {
                if (option.panelGroup[i] == null) option.panelGroup[i] = Take(panels[i], scene, menu, panels[i].Name).gameObject;
                // A new background goes under TogglesMenu and is named Back followed by the
                // OptionTabs name for that index.
                if (option.GroupBack[i] == null) option.GroupBack[i] = Child(option.TogglesMenu, "Back" + (OptionTabs)i);
                // Both the background and the panel are hidden, including ones that were already
                // there.
                option.GroupBack[i].SetActive(false);
                option.panelGroup[i].SetActive(false);
            }
            // The Settings slot is expected to hold an object with a PanelSettings; otherwise
            // settings is null and the next line throws.
            var settings = option.panelGroup[(int)OptionTabs.Settings].GetComponent<PanelSettings>();
            // Three toggles, Quality0 to Quality2, replace whatever array was there.
            settings.toggleQuality = new Toggle[3];
            for (int i = 0; i < settings.toggleQuality.Length; i++)
            {
                settings.toggleQuality[i] = Child(settings.gameObject, "Quality" + i).AddComponent<Toggle>();
            }
            menu.SetActive(false);

            var news = Root<SceneNews>("CanvasNews");
            news.gameObject.AddComponent<Canvas>();
            news.NewsPanel = Child(news.gameObject, "PanelNews").AddComponent<PanelNews>();
            GameObject panel = news.NewsPanel.gameObject;
            news.NewsPanel.Content = Child(panel, "Content").transform;
            news.NewsPanel.Template = Child(news.NewsPanel.Content.gameObject, "PanelNewsTemplate").AddComponent<PanelNewsTemplate>();
            // UnityEventTools records Select as a persistent listener, serialized with the
            // button's onClick like one set in the Inspector, so it is copied along with the
            // template.
            UnityEventTools.AddPersistentListener(news.NewsPanel.Template.gameObject.AddComponent<Button>().onClick, news.NewsPanel.Template.Select);
            news.NewsPanel.Template.BackTransform = Child(news.NewsPanel.Template.gameObject, "Back").transform;
            news.NewsPanel.Template.BackTransform.gameObject.AddComponent<Image>();
            news.NewsPanel.Template.Indicator = Picture(news.NewsPanel.Template.gameObject, "New").transform;
            // The news indicator on the menu's toggle bar is the only entry in
            // NotLoockedIndicators.
            news.NewsPanel.NotLoockedIndicators = new[] { Picture(option.TogglesMenu, "NewsIndicator").gameObject };
            panel.SetActive(false);
        }

        // The scene's object of that type that another area's part made (active or not), else a new root.
        private static T InScene<T>(string scene, string name) where T : Component
        {
            // Roots are searched in the order the scene returns them, inactive children included.
            // The first match wins, and nothing is moved.
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).GetRootGameObjects())
            {
                T found = root.GetComponentInChildren<T>(true);
                if (found != null) return found;
            }
            // With no match in any root, a new root object with this name is made instead.
            return Root<T>(name);
        }

        // The scene's object of that type, taken under the parent when another area's part left it at the root;
        // else a new one there.
        private static T Take<T>(string scene, GameObject parent, string name) where T : Component
        {
            return (T)Take(typeof(T), scene, parent, name);
        }

        private static Component Take(Type type, string scene, GameObject parent, string name)
        {
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetSceneByName(scene).GetRootGameObjects())
            {
                // Inactive objects are included, and only the first match in each root is
                // considered.
                Component found = root.GetComponentsInChildren(type, true).FirstOrDefault();
                if (found == null) continue;
                // Only a match that sits at the scene's root is moved; one nested elsewhere is
                // returned in place. Passing false keeps its local position, rotation and scale
                // rather than its world ones.
                if (found.transform.parent == null) found.transform.SetParent(parent.transform, false);
                return found;
            }
            // With no match, a new child with the given name gets a freshly added component of the
            // type.
            return Child(parent, name).AddComponent(type);
        }

        private static void OtherPanels()
        {
            var rate = Root<PanelRateUs>("PanelRateUs");
            // Index i holds star i+1: objects Star1 to Star5 and text keys #RateUsStar1 to
            // #RateUsStar5.
            rate.stars = new GameObject[5];
            rate.starsDescription = new string[5];
            for (int i = 0; i < 5; i++)
            {
                rate.stars[i] = Picture(rate.gameObject, "Star" + (i + 1)).gameObject;
                rate.starsDescription[i] = "#RateUsStar" + (i + 1);
            }
            // The thanks panel is hidden inside the rate panel, which is then hidden too.
            rate.ThanksPanel = Child(rate.gameObject, "ThanksPanel");
            rate.ThanksPanel.SetActive(false);
            rate.gameObject.SetActive(false);
            Root<PanelShare>("PanelShare");
            Root<PanelWaitLoading>("PanelWaitLoading").gameObject.SetActive(false);
            Root<PanelBigSystemMsg>("PanelBigSystemMsg").gameObject.SetActive(false);
            // the administrator's panel of a debug build: hidden in this (release) build
            Root<PanelAdmin>("PanelAdmin").gameObject.SetActive(false);
        }

        // A region's music: a track for each part of the day, and the background music, calm or battle.
        private static void Music()
        {
            var controller = Root<MusicController>("MusicController");
            // Start and end are on the 0 to 24 scale that the background entries span. Night's 22
            // to 6 has its end below its start, so it crosses past 24.
            controller.musics = new List<MusicEnterval>
            {
                new MusicEnterval { clip = Track(controller, "Morning", 90f), start = 6f, end = 12f, daley = 60f },
                new MusicEnterval { clip = Track(controller, "Day", 90f), start = 12f, end = 18f, daley = 60f },
                new MusicEnterval { clip = Track(controller, "Evening", 90f), start = 18f, end = 22f, daley = 60f },
                new MusicEnterval { clip = Track(controller, "Night", 90f), start = 22f, end = 6f, daley = 60f }
            };
            // Both background entries cover the whole 0 to 24 range with one looping clip each and
            // differ only in musicType.
            controller.backMusic = new List<BackMusic>
            {
                new BackMusic { musicType = BackMusicType.DEFAULT, start = 0f, end = 24f, clips = new List<MyMusic> { Track(controller, "Calm", 120f, true) } },
                new BackMusic { musicType = BackMusicType.BATTLE, start = 0f, end = 24f, clips = new List<MyMusic> { Track(controller, "Battle", 120f, true) } }
            };
        }

        /// <summary>
        /// Makes a child named Music plus the name. For example, Morning gives MusicMorning with a
        /// clip named music_morning of the given length. MyMusic is added after the AudioSource on
        /// the same object is set up.
        /// </summary>
        private static MyMusic Track(MusicController controller, string name, float length, bool loop = false)
        {
            GameObject track = Child(controller.gameObject, "Music" + name);
            var source = track.AddComponent<AudioSource>();
            source.clip = new AudioClip { name = "music_" + name.ToLowerInvariant(), length = length };
            source.loop = loop;
            return track.AddComponent<MyMusic>();
        }

        // A sound holder's sounds: each of its sound fields gets its own source with a clip named after it.
        private static void Sounds(Component holder)
        {
            // Only public instance fields are scanned, so private or static MySound fields get
            // nothing.
            foreach (FieldInfo field in holder.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // The type test is exact, so fields declared as a MySound subclass are skipped. A
                // field that already holds a value is kept, so a second call adds nothing.
                if (field.FieldType != typeof(MySound) || field.GetValue(holder) != null) continue;
                GameObject sound = Child(holder.gameObject, field.Name);
                // Each clip is named after its field and has a length of one. It is both the
                // source's clip and the only entry in multipleSounds.
                var clip = new AudioClip { name = field.Name, length = 1f };
                sound.AddComponent<AudioSource>().clip = clip;
                var mySound = sound.AddComponent<MySound>();
                mySound.multipleSounds = new List<AudioClip> { clip };
                field.SetValue(holder, mySound);
            }
        }
    }
}
