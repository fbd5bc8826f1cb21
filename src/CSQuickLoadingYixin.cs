using UnityEngine;

/// <summary>
/// Login-screen panel. When the Yixin app is missing it offers the Yixin web login; opened for
/// customer service (isCustomerService) it shows the contact part instead.
/// </summary>
public class CSQuickLoadingYixin : MonoBehaviour
{
	public bool isCustomerService;
	public GameObject ObjWebLoginPart;
	public GameObject ObjCustomerServicePart;

	void Start()
	{
		ObjWebLoginPart.SetActive(!isCustomerService);
		ObjCustomerServicePart.SetActive(isCustomerService);
	}

	void ClickWebLogin()
	{
		PublicHolder.Instance.PublishChannelHanderer.DoWebLogin();
	}

	void ClickCloseQuickLoading()
	{
		Destroy(gameObject);
	}
}
