/// <summary>
/// Scene-wide singleton holding shared UI panels; Awake publishes it as instance and initialises
/// each panel except panelAdmin, which it only references.
/// </summary>
public class SceneOther : UnityEngine.MonoBehaviour
{
	public static SceneOther instance;
	public PanelRateUs panelRateUs;
	public PanelShare panelShare;
	public DailyRewardManager dailyRewardManager;
	public PanelWaitLoading panelWaitLoading;
	public PanelBigSystemMsg panelBigSystemMsg;
	public PanelAdmin panelAdmin;
	public PanelRewardNotLoad panelRewardNotLoad;
	private void Awake()
	{
		instance = this;
		panelRateUs.Init();
		panelShare.Init();
		dailyRewardManager.Init();
		panelWaitLoading.Init();
		panelBigSystemMsg.Init();
		panelRewardNotLoad.Init();
		
	}
}
