/*
 * Plays one of five fixed click sounds, or a random pick from a shared set, through parameterless
 * methods; the static instance is found by a scene search on first access and then cached.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour
{
	private static ClickSound _instance;
	public static ClickSound instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<ClickSound>();
			}
			return _instance;
		}
	}

	public MySound click1, click2, click3, click4, click5;
	public MySound clickAll;

	public void PlayClick1()
	{
		click1.play();
	}
	public void PlayClick2()
	{
		click2.play();
	}
	public void PlayClick3()
	{
		click3.play();
	}
	public void PlayClick4()
	{
		click4.play();
	}
	public void PlayClick5()
	{
		click5.play();
	}
	public void PlayClickAll()
	{
		clickAll.playRandom();
	}
}
