/*
 * Pools shop item panels under one table: Awake makes twenty hidden panels, and more are made only
 * when every pooled panel is in use. AddItemPanel hands panels out in order, pointing each panel's
 * FSM at the item and at this handler before showing it; RemoveAllItemPanels clears and hides them
 * and restarts the count.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch.UI
{
  public class ShopItemHandler : MonoBehaviour
  {
    [SerializeField]
    private Transform itemPanelPrefab;
    [SerializeField]
    private UITable itemTable;

    private List<Transform> itemPanels = new List<Transform>(20);

    /// <summary>
    /// Count of panels handed out since the last reset, which is also the index of the next panel
    /// to use.
    /// </summary>
    private int activePanels = 0;

    void Awake()
    {
      for (var i = 0; i < 20; i++)
      {
        CreatePanel();
      }
    }

    private void CreatePanel()
    {
      Transform newPanelT = Instantiate(itemPanelPrefab);
      newPanelT.parent = itemTable.transform;
      newPanelT.parent = itemTable.transform;
      newPanelT.localPosition = Vector3.zero;
      newPanelT.localScale = Vector3.one;
      newPanelT.gameObject.SetActive(false);
      itemPanels.Add(newPanelT.transform);
    }

    public void AddItemPanel(ItemType item)
    {
      // Pool exhausted: the 21st item creates panel 21.
      if (itemPanels.Count == activePanels)
      {
        CreatePanel();
      }

      Transform panelTransform = (itemPanels[activePanels]);
      activePanels++;

      panelTransform.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmObject("ItemType").Value = item;
      panelTransform.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmGameObject("ShopItemHandler").Value = gameObject;
      panelTransform.GetComponent<HighlightUIElement>().UpdateHighlightReference(item);

      panelTransform.gameObject.SetActive(true);
    }

    public void RemoveAllItemPanels()
    {
      foreach (Transform tr in itemPanels)
      {
        if (tr.gameObject.activeSelf)
        {
          tr.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmObject("ItemType").Value = null;
          tr.gameObject.SetActive(false);
        }
      }
      activePanels = 0;
    }

    public void RemoveItemPanel(GameObject panel)
    {
      panel.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmObject("ItemType").Value = null;
      panel.SetActive(false);
    }
  }
}
