/*
 * Shows one medal with the score it requires, dimmed while the player's level is below that score.
 * UpdateView takes the score from Const.MEDALS_SCORES by index and sets the medal sprite. Pressing
 * a locked medal queues a message naming the level to reach, and night mode swaps the case sprites
 * and label color.
 */
using UnityEngine;
using System;

public class MedalView : MonoBehaviour
{
  [Header( "Data" )]

  [SerializeField]
  private int   _score;

  [Header( "Case" )]
  public tk2dBaseSprite Back;

  public tk2dBaseSprite Top;

  [Header( "View" )]
  public tk2dSprite   Medal;

  public TextLabel    ScoreLabel;

  public Button       Button;

  public int Score
  {
    get
    {
      return _score;
    }

    // Setting Score also refreshes the label when one is assigned.
    set
    {
      _score = value;

      if (ScoreLabel != null)
        ScoreLabel.Text = _score.ToString();
    }
  }

  void Start()
  {
    SetNightMode( Player.Instance.NightMode );
    Button.OnPressed += OnPressed;
  }

  public void UpdateView( int medalNumber )
  {
    Score = Const.MEDALS_SCORES[ medalNumber ];
    // Sprite names are one-based: index 0 with level 5 and score 10 gives Medal1Inactive, while
    // level 10 or higher gives Medal1.
    Medal.SetSprite( string.Format( "Medal{0}{1}", medalNumber + 1, Player.Instance.Level < Score ? "Inactive" : string.Empty ) );
  }

  public void SetNightMode( bool dark )
  {
    Top.SetSprite( dark ? "CaseDark" : "Case" );
    Back.SetSprite( dark ? "CaseBackDark" : "CaseBack" );
    ScoreLabel.Color = dark ? Color.white : Palette.Night;
  }

  private void OnPressed(object sender, EventArgs e)
  {

    // Pressing an unlocked medal does nothing.
    if (Player.Instance.Level < Score)
      DialogManager.Instance.QueueDialog( new DialogIntention<MessageInTransition, MessageOutTransition>( Dialogs.Message, string.Format( "Unlock level {0} to get this medal!", Score ), null, "CANCELED" ) );
  }
}
