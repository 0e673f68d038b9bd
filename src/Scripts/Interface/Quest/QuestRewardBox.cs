/*
 * Shows one reward icon on this object's Image, loading the sprite from "icon/" plus a path, or
 * hides the whole object when given an empty path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class QuestRewardBox : MonoBehaviour
{
    public StringReactiveProperty ImagePath;

    Image _rewardImage;

    void Awake()
    {
        _rewardImage = GetComponent<Image>();

        ImagePath = new StringReactiveProperty();
        ImagePath.Subscribe(x =>
        {
            _rewardImage.sprite = MyLoad.sprite("icon/" + x);
        });
    }

    public void SetImage(string path)
    {
        if (path == string.Empty)
        {
            gameObject.SetActive(false);
            
            return;
        }

        gameObject.SetActive(true);
        
        // Assigning the path triggers the subscription set up in Awake, which swaps the sprite.
        ImagePath.Value = path;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
