using UnityEngine;


/// <summary>
/// ActionButton
/// </summary>
[System.Serializable]
public class ActionButton  {
	
	/// <summary>
	/// The name.
	/// </summary>
	public string name;
	
	/// <summary>
	/// The icon.
	/// </summary>
	public GameObject icon;
	
	/// <summary>
	/// The base.
	/// </summary>
	public GameObject @base;
	
	/// <summary>
	/// The type.
	/// </summary>
	public ButtonType type;
	
	/// <summary>
	/// The relative screen limits.
	/// </summary>
	public RelativeScreenLimits relativeScreenLimits;
	
	/// <summary>
	/// Determines whether this instance is partial position.
	/// </summary>
	public bool partialPosition;

	/// <summary>
	/// The enabled.
	/// </summary>
	public bool enabled;

	/// <summary>
	/// The screen limit.
	/// </summary>
	[System.NonSerialized] public Rect screenLimit;
	
	/// <summary>
	/// The position.
	/// </summary>
	[System.NonSerialized] public Vector3 position;

	/// <summary>
	/// The raw position.
	/// </summary>
	[System.NonSerialized] public Vector3 rawPosition;

	/// <summary>
	/// The origin.
	/// </summary>
	[System.NonSerialized] public Vector2 origin;

	/// <summary>
	/// The fade in.
	/// </summary>
	[System.NonSerialized] public bool fadeIn;
	
	/// <summary>
	/// The touch identifier.
	/// </summary>
	[System.NonSerialized] public int touchId;

	/// <summary>
	/// The last position.
	/// </summary>
	[System.NonSerialized] public Vector2 lastPosition = Vector2.zero;

	/// <summary>
	/// The released.
	/// </summary>
	[System.NonSerialized] public bool released;
	
	/// <summary>
	/// The min alpha.
	/// </summary>
	[System.NonSerialized] public float minAlpha;

	/// <summary>
	/// The max alpha.
	/// </summary>
	[System.NonSerialized] public float maxAlpha;

	/// <summary>
	/// The start time holding.
	/// </summary>
	[System.NonSerialized] public float timeStartHolding;
	
	/// <summary>
	/// The base GUI texture.
	/// </summary>
	[System.NonSerialized] public GUITexture baseGUITexture;
	
	/// <summary>
	/// The icon GUI texture.
	/// </summary>
	[System.NonSerialized] public GUITexture iconGUITexture;

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionButton"/> class.
	/// </summary>
	/// <param name="name_">Name_.</param>
	/// <param name="icon_">Icon_.</param>
	/// <param name="base_">Base_.</param>
	/// <param name="type_">Type_.</param>
	/// <param name="screenLimit_">Screen limit_.</param>
	/// <param name="enabled_">Enabled_.</param>
	public ActionButton( string name_, GameObject icon_, GameObject base_, ButtonType type_, Rect screenLimit_, bool enabled_ ) {
		this.name = name_;
		this.icon = icon_;
		this.@base = base_;
		this.type = type_;
		this.screenLimit = screenLimit_;
		// touchId -1 means no touch owns the button. The update methods compare it with the touch
		// index.
		this.released = true;
		this.touchId = -1;
		this.enabled = enabled_;
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public virtual void Awake() {
		this.fadeIn = false;
		this.released = true;
		this.touchId = -1;
		// -1 marks the button as not being held. GetActionButtonHoldingTime returns -1 for it.
		this.timeStartHolding = -1;
		if( this.icon != null ) this.iconGUITexture = this.icon.GetComponent<GUITexture>();
		if( this.@base != null ) this.baseGUITexture = this.@base.GetComponent<GUITexture>();
		
		// This must run before origin is computed, because the fallback origin uses screenLimit.
		// It uses the screen size at Awake, so limits go stale if the resolution changes later.
		ConvertScreenLimits();
		
		if( this.type == ButtonType.None ) {

			if( this.icon != null ) this.icon.SetActive( false );
			if( this.@base != null ) this.@base.SetActive( false );

		} else {
			if( this.iconGUITexture != null ) this.origin = new Vector2( this.iconGUITexture.pixelInset.x, this.iconGUITexture.pixelInset.y );
			else this.origin = new Vector2( this.screenLimit.x + this.screenLimit.width / 2, this.screenLimit.y + this.screenLimit.height / 2 );
		}
		
		// Enable does nothing when enabled is already true, so a button that starts enabled keeps
		// the GUI alpha set in the scene.
		if( this.enabled ) this.Enable();
		else this.Disable();

	}
	
	/// <summary>
	/// Updates the fade in.
	/// </summary>
	public virtual void UpdateFadeIn(){

		if( baseGUITexture != null )
		if( fadeIn ) {
			// Alpha eases toward its target only while it is more than 0.05 away. Fading in uses a
			// rate four times the fading out rate (8 against 2), so buttons appear quickly and
			// fade slowly.
			if( Mathf.Abs( baseGUITexture.color.a - maxAlpha ) > 0.05f ) {
				float a = Mathf.Lerp( baseGUITexture.color.a, maxAlpha, Time.deltaTime * 8 );
				Color c = baseGUITexture.color;
				c.a = a;
				baseGUITexture.color = c;
			}
		} else {
			if( Mathf.Abs( baseGUITexture.color.a - minAlpha ) > 0.05f ) {
				float a = Mathf.Lerp( baseGUITexture.color.a, minAlpha, Time.deltaTime * 2 );
				Color c = baseGUITexture.color;
				c.a = a;
				baseGUITexture.color = c;
			}
		}

		if( iconGUITexture != null )
		if( fadeIn ) {
			if( Mathf.Abs( iconGUITexture.color.a - maxAlpha ) > 0.05f ) {
				float a = Mathf.Lerp( iconGUITexture.color.a, maxAlpha, Time.deltaTime * 8 );
				Color c = iconGUITexture.color;
				c.a = a;
				iconGUITexture.color = c;
			}
		} else {
			if( Mathf.Abs( iconGUITexture.color.a - minAlpha ) > 0.05f ) {
				float a = Mathf.Lerp( iconGUITexture.color.a, minAlpha, Time.deltaTime * 2 );
				Color c = iconGUITexture.color;
				c.a = a;
				iconGUITexture.color = c;
			}
		}
	}
	
	/// <summary>
	/// Accelerometers the update.
	/// </summary>
	/// <returns><c>true</c>, if update was accelerometered, <c>false</c> otherwise.</returns>
	/// <param name="accelerometer">Accelerometer.</param>
	public virtual bool AccelerometerUpdate( Vector3 accelerometer ) {
		
		return true;
		
	}
	
	/// <summary>
	/// Frees the gesture update.
	/// </summary>
	/// <returns><c>true</c>, if gesture update was frees, <c>false</c> otherwise.</returns>
	/// <param name="touchPosition">Touch position.</param>
	/// <param name="touch">Touch.</param>
	/// <param name="index">Index.</param>
	/// <param name="mouseDebug">If set to <c>true</c> mouse debug.</param>
	public virtual bool FreeGestureUpdate( Vector2 touchPosition, Touch touch, int index, bool mouseDebug) {
		
		bool updateSuccess = false;
		
		if( ((!mouseDebug && screenLimit.Contains(touchPosition) && touch.phase == TouchPhase.Began ) || 
				( mouseDebug && screenLimit.Contains(touchPosition) && Input.GetMouseButtonDown( 0 ))  )) {
			
			this.origin = touchPosition;
			
			if( this.iconGUITexture != null ) {
				Rect iconInset = this.iconGUITexture.pixelInset;
				iconInset.x = touchPosition.x - iconInset.width / 2;
				iconInset.y = touchPosition.y - iconInset.height / 2;
				this.iconGUITexture.pixelInset = iconInset;
			}
			
			this.touchId = index;
			this.fadeIn = true;
			this.released = false;
			this.lastPosition = touchPosition;
			
			
			updateSuccess = true;
			
			this.timeStartHolding = Time.time;
		}
		
		
		
		if( ((!mouseDebug && this.touchId == index && this.screenLimit.Contains(touchPosition) && touch.phase == TouchPhase.Moved) || 
				( mouseDebug && this.screenLimit.Contains(touchPosition) && Input.GetMouseButton( 0 ) && this.lastPosition != touchPosition)  )) {
			
			if( this.iconGUITexture != null ) {
				Rect iconInset = this.iconGUITexture.pixelInset;
				iconInset.x = touchPosition.x - iconInset.width / 2;
				iconInset.y = touchPosition.y - iconInset.height / 2;
				this.iconGUITexture.pixelInset = iconInset;
			}
			
			
			if( this.partialPosition ) {
				// In partial mode the direction is the change since the previous frame, not the
				// offset from the origin. Update zeroes position each frame, so it only holds a
				// value on frames with movement.
				this.rawPosition = touchPosition - this.lastPosition;
				this.position = this.rawPosition;
				// Setting z = 1 before Normalize shrinks x and y. For example, a delta of (3, 4,
				// 1) becomes about (0.59, 0.78, 0.20), so the stored direction is never unit
				// length in 2D.
				this.position.z = 1;
				this.position.Normalize();
			}

			this.fadeIn = true;
			this.released = false;
			this.lastPosition = touchPosition;
			
			updateSuccess = true;
			
		}
		
		if( ((!mouseDebug && this.touchId == index && ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )) || 
				(this.touchId == index && !this.screenLimit.Contains(touchPosition))  ||  
				( mouseDebug && !this.released && Input.GetMouseButtonUp(0) )  )) {
			
			if( this.iconGUITexture != null ) {
				Rect iconInset = this.iconGUITexture.pixelInset;
				iconInset.x = this.origin.x - iconInset.width / 2;
				iconInset.y = this.origin.y - iconInset.height / 2;
				this.iconGUITexture.pixelInset = iconInset;
			}
			
			this.touchId = -1;

			// In partial mode the release clears position. Otherwise the release frame reports the
			// normalized offset from where the drag began.
			if ( this.partialPosition ) this.position = Vector3.zero;
			else {
				this.rawPosition = touchPosition - this.origin;
				this.position = this.rawPosition;
				this.position.z = 1;
				this.position.Normalize();
			}
			
			
			this.fadeIn = false;
			this.released = true;
			this.lastPosition = Vector2.zero;
			
			updateSuccess = true;
			
			this.timeStartHolding = -1;

		}	
		
		return updateSuccess;
		
	}
	
	/// <summary>
	/// Octagonals the pad update.
	/// </summary>
	/// <returns><c>true</c>, if pad update was octagonaled, <c>false</c> otherwise.</returns>
	/// <param name="touchPosition">Touch position.</param>
	/// <param name="touch">Touch.</param>
	/// <param name="index">Index.</param>
	/// <param name="mouseDebug">If set to <c>true</c> mouse debug.</param>
	public virtual bool OctagonalPadUpdate( Vector2 touchPosition, Touch touch, int index, bool mouseDebug) {
		
		bool updateSuccess = false;
		
		if( ((!mouseDebug && screenLimit.Contains(touchPosition) && touch.phase == TouchPhase.Began ) || 
				( mouseDebug && screenLimit.Contains(touchPosition) && Input.GetMouseButtonDown( 0 ))  )) {
			
			this.origin = touchPosition;
			
			// This branch assumes both baseGUITexture and iconGUITexture exist. An octagonal pad
			// without them throws here.
			Rect baseInset = this.baseGUITexture.pixelInset;
			baseInset.x = this.origin.x - baseInset.width / 2;
			baseInset.y = this.origin.y - baseInset.height / 2;
			this.baseGUITexture.pixelInset = baseInset;
			Rect iconInset = this.iconGUITexture.pixelInset;
			iconInset.x = this.origin.x - iconInset.width / 2;
			iconInset.y = this.origin.y - iconInset.height / 2;
			this.iconGUITexture.pixelInset = iconInset;
			
			this.touchId = index;
			this.fadeIn = true;
			this.released = false;
			this.lastPosition = touchPosition;
			
			
			updateSuccess = true;
			
			this.timeStartHolding = Time.time;
		}
		
		
		
		if( ((!mouseDebug && this.touchId == index && this.screenLimit.Contains(touchPosition) && touch.phase == TouchPhase.Moved) || 
				( mouseDebug && this.screenLimit.Contains(touchPosition) && Input.GetMouseButton( 0 ) && this.lastPosition != touchPosition)  )) {
			
			// Half the base width is the pad radius. The icon is clamped to it, and position is
			// divided by it, so x and y fall in [-1, 1]. A base of width zero would divide by
			// zero.
			float size = this.baseGUITexture.pixelInset.width / 2;
			
			Vector2 relativePosition = nearestPointInOctogonLimits( new Vector2( touchPosition.x - this.origin.x, touchPosition.y - this.origin.y ), size );
			
			Rect iconInset = this.iconGUITexture.pixelInset;
			iconInset.x = this.origin.x + relativePosition.x - iconInset.width / 2;
			iconInset.y = this.origin.y + relativePosition.y - iconInset.height / 2;
			this.iconGUITexture.pixelInset = iconInset;
			
			// z = 1 marks the pad as pressed, and ActionButtonPressed reads that as z > 0.
			this.position = new Vector3( relativePosition.x / size, relativePosition.y / size, 1 );
			
			
			this.fadeIn = true;
			this.released = false;
			this.lastPosition = touchPosition;
			
			updateSuccess = true;
			
			
		}
		
		if( ((!mouseDebug && this.touchId == index && ( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled )) || 
				(this.touchId == index && !this.screenLimit.Contains(touchPosition))  ||  
				( mouseDebug && !this.released && Input.GetMouseButtonUp(0) )  )) {
			
			
			Rect iconInset = this.iconGUITexture.pixelInset;
			iconInset.x = this.origin.x - iconInset.width / 2;
			iconInset.y = this.origin.y - iconInset.height / 2;
			this.iconGUITexture.pixelInset = iconInset;
			
			this.touchId = -1;
			
			this.position = Vector3.zero;

			
			this.fadeIn = false;
			this.released = true;
			this.lastPosition = Vector2.zero;
			
			updateSuccess = true;
			
			
			this.timeStartHolding = -1;
			
		}	
		
		return updateSuccess;
		
	}
	
	/// <summary>
	/// Nearests the point in octogon limits.
	/// </summary>
	/// <returns>The point in octogon limits.</returns>
	/// <param name="point">Point.</param>
	/// <param name="size">Size.</param>
	Vector2 nearestPointInOctogonLimits( Vector2 point, float size ) {
		
		// Every point is clamped to a regular-looking octagon of radius size, with diagonal
		// corners at (±size*2/3, ±size*2/3). For example, with size = 90 the corners are (±60,
		// ±60). Points inside are returned unchanged, and points outside snap to the nearest of
		// the eight direction points.
		float size2_3 = ( size * 2 ) / 3;
		
		if( point.x <= 0 ) {
			
			if( point.x <= -size2_3 ) {
				
				if( point.y <= 0 ) {
					
					// The outer-edge test here is x < -(y/2 + size). Once it fails, the point lies
					// inside the octagon. The inner test, x < 2y, picks between the pure-left
					// point and the bottom-left corner.
					if( point.x < - ( point.y / 2 + size ) ) {
						if( point.x < 2 * point.y ) return new Vector2( -size, 0 ); //Left
						else return new Vector2( -size2_3, -size2_3 ); //Bottom-Left
					}
					else return point; //In octogon bounds
					
				} else {
					
					if( point.x < - ( -point.y / 2 + size ) ) {
						if( point.x < - 2 * point.y )return new Vector2( -size, 0 ); //Left
						else return new Vector2( -size2_3, size2_3 ); //Top-Left
					}
					else return point; //In octogon bounds
					
				}
				
			} else {
				
				if( point.y <= 0 ) {
					
					// For the band -size*2/3 < x <= 0, the edge used is x < -2(y + size). For
					// example, with size 90 and y = -80, any x below -20 is outside the octagon.
					if( point.x < - 2 * ( point.y + size ) ) {
						if( point.x < point.y / 2 ) return new Vector2( -size2_3, -size2_3 ); //Bottom-Left
						else return new Vector2( 0, -size ); //Bottom
					}
					else return point; //In octogon bounds
					
				} else {
					
					if( point.x < - 2 * ( -point.y + size ) ) {
						if( point.x < - point.y / 2 ) return new Vector2( -size2_3, size2_3 ); //Top-left
						else return new Vector2( 0, size ); //Top
					}
					else return point; //In octogon bounds

				}

			}
			
		} else { 	//point.x > 0
			
			// This branch mirrors the x <= 0 half with the signs flipped, so the pad stays
			// symmetric about the y axis. Change both halves together.
			if( point.x >= size2_3 ) {
				
				if( point.y <= 0 ) {
					
					if( point.x > point.y / 2 + size ) {
						if( point.x > - 2 * point.y ) return new Vector2( size, 0 ); //Right
						else return new Vector2( size2_3, -size2_3 ); //Bottom-Right
					}
					else return point; //In octogon bounds
					
				} else {
					
					if( point.x > - point.y / 2 + size ) {
						if( point.x > 2 * point.y ) return new Vector2( size, 0 ); //Right
						else return new Vector2( size2_3, size2_3 ); //Top-Right
					}
					else return point; //In octogon bounds
					
				}
				
			} else {
				
				if( point.y <= 0 ) {
					
					if( point.x > 2 * ( point.y + size ) ) {
						if( point.x > - point.y / 2 ) return new Vector2( size2_3, -size2_3 ); //Bottom-Right
						else return new Vector2( 0, -size ); //Bottom
					}
					else return point; //In octogon bounds
					
				} else {
					
					if( point.x > 2 * ( -point.y + size ) ) {
						if( point.x > point.y / 2 ) return new Vector2( size2_3, size2_3 ); //Top-Right
						else return new Vector2( 0, size ); //Top
					}
					else return point; //In octogon bounds

				}

			}
			
		}

	}
	
	/// <summary>
	/// Converts the screen limits.
	/// </summary>
	public virtual void ConvertScreenLimits () {
		float x = 0;
		float y = 0;
		float width = 0;
		float height= 0;
		x = Screen.width * this.relativeScreenLimits.minX;
		y = Screen.height * this.relativeScreenLimits.minY;
		width = Screen.width * (this.relativeScreenLimits.maxX - this.relativeScreenLimits.minX);
		height = Screen.height * (this.relativeScreenLimits.maxY - this.relativeScreenLimits.minY);		
		this.screenLimit = new Rect( x, y, width, height );
	}
	
	/// <summary>
	/// Enable this instance.
	/// </summary>
	public virtual void Enable() {
		// Alpha is reset to 0 so that UpdateFadeIn fades the button in from invisible.
		if( !enabled ) {
			this.enabled = true;
			
			if( this.@base != null ) {
				this.@base.gameObject.SetActive( true );
				if( this.baseGUITexture != null ) {
					Color c = this.baseGUITexture.color;
					c.a = 0;
					this.baseGUITexture.color = c;
				}
			}
			
			if( this.icon != null ) {
				this.icon.gameObject.SetActive( true );
				if( this.iconGUITexture != null ) {
					Color c = this.iconGUITexture.color;
					c.a = 0;
					this.iconGUITexture.color = c;
				}
			}
		}
	}
	
	/// <summary>
	/// Disable this instance.
	/// </summary>
	public virtual void Disable() {
		
		this.enabled = false;
		
		if( this.@base != null ) {
			this.@base.gameObject.SetActive( false );
			if( this.baseGUITexture != null ) {
				Color c = this.baseGUITexture.color;
				c.a = 0;
				this.baseGUITexture.color = c;
			}
		}
		
		if( this.icon != null ) {
			this.icon.gameObject.SetActive( false );
			if( this.iconGUITexture != null ) {
				Color c = this.iconGUITexture.color;
				c.a = 0;
				this.iconGUITexture.color = c;
			}
		}
		
		// Reset clears any held touch so that a disabled button reports no input.
		this.Reset();
	}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public virtual void Reset() {

		this.position = Vector3.zero;
		this.released = true;
		this.fadeIn = false;
		this.touchId = -1;
		this.lastPosition = Vector2.zero;
		
		this.timeStartHolding = -1;
	}
}
