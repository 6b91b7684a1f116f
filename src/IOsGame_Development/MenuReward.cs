/*
 * Shows rewards in a non-full-screen popup. MenuReward loads the menu asynchronously behind a
 * connecting indicator, then UIMenuReward builds a horizontal draggable list with one node per
 * reward.
 */
using UnityEngine;
using System.Collections.Generic;

// Lobby：展示奖励菜单。
public class MenuReward : MenuBase<MenuReward>
{
	public UIMenuReward m_menuCtrl;

	public override bool IsFullScreen
	{
		get { return false; }
	}

	public void Show(List<CKReward> rewardList)
	{
		MenuConnecting.ins.Show();
		AsyncShow(true, 
		          flag => {
			          MenuConnecting.ins.Hide();
			          // The indicator is hidden on either outcome; if loading failed, an error box
			          // is shown and the controller is left uninitialized.
			          if (!flag)
			          {
				          MenuMessageBox.ins.Show(Localization.instance.Get("ERR_-2000"));
				          return;
			          }

			          m_menuCtrl = Controller as UIMenuReward;
			          m_menuCtrl.Initialize(rewardList);
		          }
		      );
	}
}

// 展示奖励UI。
public class UIMenuReward : MenuRootController
{
	[UIComponent("itemRoot", true)]
	public Transform m_transItemRoot;

	[UIComponent("prototype", true)]
	public Transform m_prototype;

	[UIComponent("spHead", true)]
	public UISprite m_spHead;

	[UIComponent("spTail", true)]
	public UISprite m_spTail;

	public UICKRewardList m_rewardList;

	public void Initialize(List<CKReward> rewardList)
	{
		m_rewardList = m_transItemRoot.parent.gameObject.AddComponent<UICKRewardList>();
		m_rewardList.m_direction = E_CKDragDir.Horizontal;
		m_rewardList.m_transItemRoot = m_transItemRoot;
		m_rewardList.m_prototype = m_prototype;
		m_rewardList.m_sprHead = m_spHead;
		m_rewardList.m_sprTail = m_spTail;

		// The prototype gets its node component and bound widgets before SetNodes runs. Node ids
		// are list positions, so three rewards get ids 0, 1 and 2.
		var ctrl = m_prototype.gameObject.AddComponent<UICKRewardNode>();
		UIComponentAttribute.InitComponents(m_prototype.gameObject, ctrl);

		var nodes = new List<CKRewardNode>();
		for (int i = 0; i < rewardList.Count; ++i)
			nodes.Add(new CKRewardNode { m_id = i, m_reward = rewardList[i] });
		m_rewardList.SetNodes(nodes.ToArray());
	}
}
