/*
 * Click button with a checked state: Top sits at a rest, pressed or checked position, and changing
 * IsChecked moves it and raises OnStateChanged. Each press flips the state through
 * OnPressedAction, which subclasses can replace.
 */
using UnityEngine;
using System;

[AddComponentMenu( "Cubica/GUI/Buttons/Toogle Button" )]
public class ToogleButton : ClickButton
{
	[SerializeField]
    [HideInInspector]
	private bool _isChecked;
	
	[SerializeField]
	protected Vector3 _pressedPosition = Vector3.zero;
	
	[SerializeField]
	protected Vector3 _checkedPosition = Vector3.zero;

	public bool IsChecked
	{
		get
		{
			return _isChecked;
		}
		
		set
		{
			// The setter raises OnStateChanged even when the value does not change, including the
			// call made in Awake.
			_isChecked = value;
			
			// apply state
			if (!_isChecked)
				Top.transform.localPosition = _position;
			else
				Top.transform.localPosition = _checkedPosition;
			
			// trigger event
			if (OnStateChanged != null)
				OnStateChanged(this, _isChecked);
		}
	}
	
	public event ToogleButtonHandler OnStateChanged;

	protected override void Awake()
	{
		base.Awake();

		_position = Top.transform.localPosition;
		
		// A zero vector means unset. The defaults come from Top's starting y: for y 8 the pressed
		// offset is -5 and the checked offset is -3.
		if (_pressedPosition == Vector3.zero)
			_pressedPosition = Help.Translate( _position, 0.0f, 3.0f - Top.transform.localPosition.y, 0.0f );
		
		if (_checkedPosition == Vector3.zero)
			_checkedPosition = Help.Translate( _position, 0.0f, 5.0f - Top.transform.localPosition.y, 0.0f );
		
		// Reapplying the serialized state puts Top in the right place; any listener already
		// attached also gets the event.
		IsChecked = _isChecked;
		
		OnPressed += OnPressedAction;
	}
	
	protected override void PressEffect()
	{
		Top.transform.localPosition = _pressedPosition;
		base.PressEffect();
	}
	
	protected override void ReleaseEffect()
	{
		// apply state
		if (_isChecked)
			Top.transform.localPosition = _checkedPosition;
		else
			Top.transform.localPosition = _position;
		
		base.ReleaseEffect();
	}

	/// <summary>
	/// Virtual so that a subclass can change what a press does; BrokenButton only ever checks.
	/// </summary>
	protected virtual void OnPressedAction(object sender, System.EventArgs e)
	{
		IsChecked = !IsChecked;
	}
}
