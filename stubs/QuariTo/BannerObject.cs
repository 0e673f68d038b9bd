// Stand-in for the QuariTo plug-in's banner: the served banner (data, its sprite, the show token) and the
// callbacks the game sets on it with OnLoad/OnShow/OnClick/OnClose, each replacing the one before; OnLoad's is
// called once.
using System;
using UnityEngine;

namespace PelteTra.Unity.Api
{
    // A banner as the server describes it: its key (the promoted app's bundle id) and its store link.
    public class BBObject
    {
        public string key;
        public string link;
    }

    public class BannerObject
    {
        public bool isInit;
        public Sprite sprite;
        public string token;
        public BBObject data;

        private Action<bool> onLoad, onShow;
        private Action onClick, onClose;

        public BannerObject(BannerObject source)
        {
            Set(source);
        }

        public void Set(BannerObject source)
        {
            isInit = source != null && source.isInit;
            sprite = source != null ? source.sprite : null;
            token = source != null ? source.token : null;
            data = source != null ? source.data : null;
        }

        public BannerObject OnLoad(Action<bool> action)
        {
            onLoad = action;
            return this;
        }

        public BannerObject OnShow(Action<bool> action)
        {
            onShow = action;
            return this;
        }

        public BannerObject OnClick(Action action)
        {
            onClick = action;
            return this;
        }

        public BannerObject OnClose(Action action)
        {
            onClose = action;
            return this;
        }

        public void Loaded(bool isLoad)
        {
            Action<bool> action = onLoad;
            onLoad = null;
            if (action != null) action(isLoad);
        }

        public void Show(bool isShow)
        {
            if (onShow != null) onShow(isShow);
        }

        public void Click()
        {
            if (onClick != null) onClick();
        }

        public void Close()
        {
            if (onClose != null) onClose();
        }
    }
}
