/*
 * Shows vault coins plus sprint gold. A rise jumps straight to the new total, while a fall counts
 * down in Update over about one second of real time.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine;


  public class SimpleCoinsToLabel : MonoBehaviour
  {
    [SerializeField]
    private UILabel label;

    void Start()
    {
      MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
      MessageSystem.Register<CoinsChanged>(OnCoinsChanged, gameObject);
    }

    void OnEnable()
    {
      OnCoinsChanged();
    }

    int _wantedValue;
    float _progress;
    int _currentValue = -1;

    void Update()
    {
      if (_wantedValue != _currentValue)
      {
        _progress += TimeUtils.realDeltaTime;
        if (_progress < 1)
        {
          // Each frame lerps from the already-moved value with growing progress: from 200 toward
          // 100, progress 0.1 gives 190, then 0.2 gives 172; at progress 1 it snaps to the target.
          _currentValue = (int) Mathf.Lerp(_currentValue, _wantedValue, _progress);
        }
        else
        {
          _currentValue = _wantedValue;
        }
        SetText();
      }
    }


    void OnVaultChanged(VaultChanged obj)
    {
      OnCoinsChanged();
    }

    void OnCoinsChanged(CoinsChanged obj)
    {
      OnCoinsChanged();
    }

    private void OnCoinsChanged()
    {
      _wantedValue = IdentityHandler.Vault.Coins + SessionHandler.SprintSession.Gold;
      // _currentValue starts at -1, so the first total is shown at once; only a drop resets
      // _progress and starts the countdown.
      if (_wantedValue > _currentValue)
      {
        _currentValue = _wantedValue;
        SetText();
      }
      else
      {
        _progress = 0;
      }
    }

    private void SetText()
    {
      label.text = _currentValue.ToString();
    }
  }
