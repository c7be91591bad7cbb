/*
 * Shows the sprint session's gold. Vault messages and per-frame polling go through SetText, which
 * rewrites the label only when gold differs from the last value seen; enable and panel updates
 * write it directly.
 */
using static ElvaRen.Messages.CommerceMessages;
using UnityEngine;
using ElvaRen.Framework;


  public class SessionGoldToLabel : MonoBehaviour
  {
    public UILabel label;
    public bool updateEveryFrame = false;

    void Start()
    {
      MessageSystem.Register<VaultChanged>(VaultChanged, gameObject);
    }

    void VaultChanged(VaultChanged message)
    {
      SetText();
    }

    void OnEnable()
    {
      SetLabel();
    }

    void OnPanelUpdate()
    {
      SetLabel();
    }

    void SetLabel()
    {
      label.text = SessionHandler.SprintSession.Gold.ToString();
    }

    /// <summary>
    /// Starts at -1, so the first SetText always writes.
    /// </summary>
    private int lastScore = -1;

    void Update()
    {
      if (updateEveryFrame)
      {
        SetText();
      }
    }

    void SetText()
    {
      int theScore = SessionHandler.SprintSession.Gold;
      if (lastScore != theScore)
      {
        SetLabel();
      }
      lastScore = theScore;
    }
  }
