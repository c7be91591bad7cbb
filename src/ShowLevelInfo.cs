using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;


  /// <summary>
  /// Level card; child objects are looked up by name on first use and cached.
  /// </summary>
  public class ShowLevelInfo : MonoBehaviour
  {
    private string _levelName;
    private string _levelInfo;
    private int _levelIndex;
    private bool _unlocked;

    private UIButton playButton;
    private UILabel nameLabel;
    private UILabel infoLabel;

    public string levelName
    {
      get
      {
        // <summary>
        // Gets or sets the name of the level.
        // </summary>
        return _levelName;
      }
      set
      {
        _levelName = value;
        // Needs a child named Name with a UILabel.
        if (nameLabel == null) nameLabel = transform.Find("Name").GetComponent<UILabel>();
        nameLabel.text = _levelName;
      }
    }

    public string levelInfo
    {
      get
      {
        // <summary>
        // Gets or sets the info.
        // </summary>
        return _levelInfo;
      }
      set
      {
        _levelInfo = value;
        // Needs a child named Info with a UILabel.
        if (infoLabel == null) infoLabel = transform.Find("Info").GetComponent<UILabel>();
        infoLabel.text = _levelInfo;
      }
    }

    public int levelIndex
    {
      get
      {
        // <summary>
        // Gets or sets the index of the level.
        // </summary>
        return _levelIndex;
      }
      set
      {
        _levelIndex = value;
      }
    }

    public bool unlocked
    {
      get
      {
        // <summary>
        // Gets or sets a value indicating whether this <see cref="ShowLevelInfo"/> is unlocked.
        // </summary>
        return _unlocked;
      }
      set
      {
        _unlocked = value;
        // Needs a child named Button_Play; disabling its collider blocks taps on locked levels.
        if (playButton == null) playButton = transform.Find("Button_Play").GetComponent<UIButton>();
        playButton.GetComponent<Collider>().enabled = _unlocked;
        // Refreshes the button tint at once to match the new state.
        playButton.UpdateColor(true);
      }
    }
  }
