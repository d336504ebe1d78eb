using UnityEngine;
using System.Collections;

/// <summary>
/// VirtualJoystick.
/// </summary>
[System.Serializable]
public class VirtualJoystick : MonoBehaviour {

	/// <summary>
	/// The mouse debug.
	/// </summary>
	public bool mouseDebug;

	/// <summary>
	/// The min alpha.
	/// </summary>
	public float minAlpha;

	/// <summary>
	/// The max alpha.
	/// </summary>
	public float maxAlpha = 0.75f;

	/// <summary>
	/// The hold time out.
	/// </summary>
	public Texture2D holdTimeOut;

	/// <summary>
	/// The hold time out mask.
	/// </summary>
	public Texture2D holdTimeOutMask;

	/// <summary>
	/// The action buttons.
	/// </summary>
	public ActionButton[] actionButtons = new ActionButton[10];
	Hashtable savedActionButtonsStates;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake () {
		this.mouseDebug = false;

		for( int i = 0; i < this.actionButtons.Length; i++ ) {
			this.actionButtons[i].Awake();
			this.actionButtons[i].minAlpha = this.minAlpha;
			this.actionButtons[i].maxAlpha = this.maxAlpha;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public virtual void Update () {

		ActionButton actionButton = null;
		Touch touchControl = new Touch();
		Vector2 touchPosition = new Vector2();

		// Update fade in and default type 
		for( int i = 0; i < this.actionButtons.Length; i++ ) {
			actionButton = this.actionButtons[i];
			
			actionButton.UpdateFadeIn();
			// Default buttons and free gestures are cleared every frame and set again only if a
			// touch hits them this frame. This makes their state hold for one frame only.
			if( actionButton.type == ButtonType.Default ) {
				actionButton.fadeIn = false;
				actionButton.released = true;
				actionButton.position = Vector3.zero;				
			} else if( actionButton.type == ButtonType.FreeGesture ) {
				actionButton.position = Vector3.zero;
			}

		}


		int touchCount = Input.touchCount;

		// In mouseDebug mode the mouse acts as a single touch, even when no real touches exist.
		if( touchCount == 0 && this.mouseDebug ) touchCount = 1;
		if( touchCount == 0 ) {
			// With no touches at all, every button is reset, so a touch released between frames
			// cannot leave a button stuck.
			for( int i = this.actionButtons.Length - 1; i >= 0 ; i-- ) {
				actionButton = this.actionButtons[i];
				actionButton.Reset();
			}

		} else {
			for( int j = 0; j < touchCount; j++ ) {
				
				if( this.mouseDebug ) touchPosition = Input.mousePosition;
				else {
					touchControl = Input.GetTouch(j);
					touchPosition = touchControl.position;
				}
				
				// Active buttons
				for( int i = this.actionButtons.Length - 1; i >= 0 ; i-- ) {
					
					actionButton = this.actionButtons[i];
					
					if( actionButton.enabled ) {
						
						if( actionButton.type == ButtonType.Default ) {

							// This assumes Default buttons have an icon GUITexture, otherwise it
							// throws.
							if( actionButton.iconGUITexture.GetScreenRect().Contains( touchPosition ) ) {
								
								actionButton.released = false;
								if( !this.mouseDebug || ( this.mouseDebug && Input.GetMouseButton( 0 ) ) ) {
									actionButton.position.z = 1;
									actionButton.fadeIn = true;
									// break stops this touch from reaching buttons with lower
									// indices. The loop runs from the last button down, so later
									// buttons in the array take priority when they overlap.
									break;
								}
							}			
						} else if( actionButton.type == ButtonType.OctagonalPad ) {
							
							// A true result means this button used the touch, so lower-index
							// buttons never see it.
							if( actionButton.OctagonalPadUpdate( touchPosition, touchControl, j, this.mouseDebug ) ) {
								break;
							}
							
						} else if( actionButton.type == ButtonType.FreeGesture ) {
							
							if( actionButton.FreeGestureUpdate( touchPosition, touchControl, j, this.mouseDebug ) ) {
								break;
							}
							
						} else if( actionButton.type == ButtonType.Accelerometer ) {
							
							actionButton.AccelerometerUpdate( Input.acceleration );
							
						}
					
					}

				}

				if( Camera.main != null ) {
					// The raycast covers 289 world units from the main camera. Only hits within
					// that range receive OnClick or OnDrag.
					int rayDistance = 289;
					Ray ray = Camera.main.ScreenPointToRay( touchPosition );
					RaycastHit hit = new RaycastHit();
					if( Physics.Raycast( ray, out hit, rayDistance ) ) {
						// The touch is forwarded even when a button already took it, so world
						// objects under on-screen controls still get the message.
						if( ( !this.mouseDebug && touchControl.phase == TouchPhase.Began ) || ( this.mouseDebug && Input.GetMouseButtonDown( 0 ) ) ) {
							hit.transform.SendMessage( "OnClick", touchPosition, SendMessageOptions.DontRequireReceiver );
						} else if( ( !this.mouseDebug && touchControl.phase == TouchPhase.Moved ) || ( this.mouseDebug && Input.GetMouseButton( 0 ) ) ) {
							hit.transform.SendMessage( "OnDrag", touchPosition, SendMessageOptions.DontRequireReceiver );
						}
					}
				}

			}
		}


	}

	/// <summary>
	/// Saves the state of the action buttons.
	/// </summary>
	public virtual void SaveActionButtonsStates() {
		this.savedActionButtonsStates = new Hashtable();
		for( int i = 0; i < this.actionButtons.Length; i++ ) this.savedActionButtonsStates[i] = this.actionButtons[i].enabled;
	}

	/// <summary>
	/// Determines whether this instance is action buttons states saved.
	/// </summary>
	/// <returns><c>true</c> if this instance is action buttons states saved; otherwise, <c>false</c>.</returns>
	public virtual bool IsActionButtonsStatesSaved() {
		return this.savedActionButtonsStates != null;
	}
	
	/// <summary>
	/// Loads the state of the action buttons.
	/// </summary>
	public virtual void LoadActionButtonsStates() {
		if( this.savedActionButtonsStates != null ) {
			// This assumes the saved keys run 0 to Count-1. The saved states are cleared after
			// loading, so a second load does nothing.
			for( int i = 0; i < this.savedActionButtonsStates.Count; i++ ) if( (bool)this.savedActionButtonsStates[i] ) EnableActionButton(i); else DisableActionButton(i);
			this.savedActionButtonsStates = null;
		}
	}

	/// <summary>
	/// Gets the state of the action button position.
	/// </summary>
	/// <returns>The action button position.</returns>
	/// <param name="actionButton">Action button.</param>
	public virtual Vector3 GetActionButtonPosition( string actionButton ) {
		int actionButtonID = this.GetActionButtonID( actionButton );
		return this.GetActionButtonPosition( actionButtonID );
	}

	/// <summary>
	/// Gets the action button position.
	/// </summary>
	/// <returns>The action button position.</returns>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual Vector3 GetActionButtonPosition( int actionButtonID ) {
		
		// An unknown name gives ID -1 from GetActionButtonID, which throws here.
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		
		if( !actionButton.enabled ) {
			return Vector3.zero;
		}

		return actionButton.position;

	}

	/// <summary>
	/// Determines whether the action button is pressed.
	/// </summary>
	/// <returns><c>true</c>, if the action button is pressed, <c>false</c> otherwise.</returns>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual bool ActionButtonPressed( int actionButtonID ) {
		
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		
		if( !actionButton.enabled ) {
			return false;
		}

		return actionButton.position.z > 0;

	}

	/// <summary>
	/// Gets the action button holding time.
	/// </summary>
	/// <returns>The action button holding time.</returns>
	/// <param name="actionButton">Action button.</param>
	public virtual float GetActionButtonHoldingTime( string actionButton ) {
		int actionButtonID = this.GetActionButtonID( actionButton );
		return this.GetActionButtonHoldingTime( actionButtonID );
	}

	/// <summary>
	/// Gets the action button holding time.
	/// </summary>
	/// <returns>The action button holding time.</returns>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual float GetActionButtonHoldingTime( int actionButtonID ) {

		ActionButton actionButton = this.actionButtons[ actionButtonID ];

		// Disabled or released buttons report -1 instead of a duration.
		if( !actionButton.enabled ||  actionButton.timeStartHolding <= -1 ) {
			return -1;
		}

		return (Time.time - actionButton.timeStartHolding) ;
	}

	/// <summary>
	/// Enables the action button.
	/// </summary>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual void EnableActionButton( int actionButtonID ) {		
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		actionButton.Enable();
	}

	/// <summary>
	/// Enables all action buttons.
	/// </summary>
	public virtual void EnableAllActionButtons() {
		for( int i = 0; i < this.actionButtons.Length; i++ ) {
			this.EnableActionButton( i );
		}
	}

	/// <summary>
	/// Disables the action button.
	/// </summary>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual void DisableActionButton( int actionButtonID ) {
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		actionButton.Disable();
	}

	/// <summary>
	/// Disables all action buttons.
	/// </summary>
	public virtual void DisableAllActionButtons() {
		for( int i = 0; i < this.actionButtons.Length; i++ ) {
			this.DisableActionButton( i );
		}
	}

	/// <summary>
	/// Gets the action button I.
	/// </summary>
	/// <returns>The action button I.</returns>
	/// <param name="name">Name.</param>
	public virtual int GetActionButtonID( string name ) {
		for( int i = 0; i < this.actionButtons.Length; i++ ){
			// The first button with a matching name wins. The match is case-sensitive, and a
			// button with a null name throws.
			if( this.actionButtons[i].name.Equals( name ) ) return i;
		}
		return -1;
	}

	/// <summary>
	/// Sets the action button icon.
	/// </summary>
	/// <param name="actionButtonID">Action button I.</param>
	/// <param name="icon">Icon.</param>
	public virtual void SetActionButtonIcon( int actionButtonID, Texture2D icon ) {
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		GUITexture iconGUITexture = actionButton.iconGUITexture;
		iconGUITexture.texture = icon;
	}

	/// <summary>
	/// Gets the action button icon pixel inset.
	/// </summary>
	/// <returns>The action button icon pixel inset.</returns>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual Rect GetActionButtonIconPixelInset( int actionButtonID ) {
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		GUITexture iconGUITexture = actionButton.iconGUITexture;
		return iconGUITexture.pixelInset;
	}

	/// <summary>
	/// Sets the action button icon pixel inset.
	/// </summary>
	/// <param name="actionButtonID">Action button I.</param>
	/// <param name="pixelInset">Pixel inset.</param>
	public virtual void SetActionButtonIconPixelInset( int actionButtonID, Rect pixelInset ) {
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		GUITexture iconGUITexture = actionButton.iconGUITexture;
		iconGUITexture.pixelInset = pixelInset;
	}

	/// <summary>
	/// Gets the action button icon color.
	/// </summary>
	/// <returns>The action button icon color.</returns>
	/// <param name="actionButtonID">Action button I.</param>
	public virtual Color GetActionButtonIconColor( int actionButtonID ) {
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		GUITexture iconGUITexture = actionButton.iconGUITexture;
		return iconGUITexture.color;
	}

	/// <summary>
	/// Sets the action button icon color.
	/// </summary>
	/// <param name="actionButtonID">Action button I.</param>
	/// <param name="color">Color.</param>
	public virtual void SetActionButtonIconColor( int actionButtonID, Color color ) {
		ActionButton actionButton = this.actionButtons[ actionButtonID ];
		GUITexture iconGUITexture = actionButton.iconGUITexture;
		iconGUITexture.color = color;
	}
}
