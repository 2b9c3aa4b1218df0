using UnityEngine;

/// <summary>The HUD's buff icons: for each buff the local player gets, a copy of the child Template (BuffBg and Icon) shows it; the icon fades away by itself; a game's icons go with its player, at once when the world changes.</summary>
public class NGuiHudBuffIcons : MonoBehaviour
{
	private GameObject template;

	private EntityPlayer player;

	private int buffsShown;

	protected void Awake()
	{
		template = transform.Find("Template").gameObject;
	}

	protected void Start()
	{
		GameManager.Instance.OnWorldChanged += _world => Update();
	}

	protected void Update()
	{
		EntityPlayer localPlayer = GameManager.Instance.World != null ? GameManager.Instance.World.GetLocalPlayer() : null;
		if (localPlayer != player)
		{
			player = localPlayer;
			buffsShown = 0;
			foreach (Transform slot in transform)
			{
				if (slot.gameObject != template)
				{
					slot.gameObject.SetActive(false);
					Destroy(slot.gameObject);
				}
			}
		}
		for (; player != null && buffsShown < player.Stats.Buffs.Count; buffsShown++)
		{
			GameObject slot = Instantiate(template);
			slot.name = "Buff" + buffsShown;
			slot.transform.SetParent(transform, false);
			slot.transform.Find("Icon").GetComponent<NguiBuffIcon>().buff = player.Stats.Buffs[buffsShown];
			slot.SetActive(true);
		}
	}
}
