using System;
using UnityEngine;

namespace PlatformerPro 
{
	/// <summary>
	/// Auto-run input: the character always moves in m_horizontalDirection, and swipes or arrow
	/// keys only flip that direction, jump or drop. The action flags last for one Update.
	/// </summary>
	public class OllyInput : Input
	{
		private bool m_active;
		
		public bool m_autoMove;
		
		private int m_lastHorizontalDirection;
		private int m_horizontalDirection;
		private bool m_isJumping;
		private bool m_isFalling;
		private bool m_didAction;
		private int m_lastSwipeDir;
		
		// resets facing dir whenever we start moving after being still
		private bool m_resetFacingDir;
		
		// get a reference to our game controller, if it exists
		private ApplicationController m_appController;
		private StateController m_stateController;

		//swipe stuff
		Vector2 fingerStartPos = Vector2.zero;
		int m_direction;
		bool m_calculateSwipe;
		float minSwipeDist = 10.0f;
		
		public bool active
		{
			get { return m_active; }
			set { m_active = value; }
		}		
		
		public int horizontalDirection
		{
			get { return m_horizontalDirection; }
			set { m_horizontalDirection = value; }
		}
		
		public bool isJumping
		{
			get { return m_isJumping; }
		}
		
		public bool isFalling
		{
			get { return m_isFalling; }
		}
		
		public bool didAction
		{
			get { return m_didAction; }
		}
		
		public int lastSwipeDir
		{
			get { return m_lastSwipeDir; }
		}
		
		public bool autoMove
		{
			get { return m_autoMove; }
			set { m_autoMove = value; }
		}
		
		public bool resetFacingDir
		{
			get { return m_resetFacingDir; }
			set { m_resetFacingDir = value; }
		}

		// UNITY START
		// ==========================================================================
		// Setup Unity dependent references
		void Start()
		{
			m_active = true;
			m_autoMove = true;
			// Start facing right, so the run begins rightward before any input arrives.
			m_horizontalDirection = 1;
			
			m_appController = Singleton<ApplicationController>.Instance;
			// The axis and button getters read this state controller, so they must not be used
			// before Start has run.
			m_stateController = m_appController.getController< StateController >();
		}
		
		// UPDATE
		// ==========================================================================
		public void Update()
		{
			// Inactive only clears the action flags. The stored direction stays, so the character
			// keeps running while autoMove is on.
			if (m_active == false) 
			{
				m_isFalling = false;
				m_isJumping = false;
				m_didAction = false;
				return;
			}

			// Saved before any change, so HorizontalAxisState reports DOWN only in the frame the
			// direction flips.
			m_lastHorizontalDirection = m_horizontalDirection;
			m_isFalling = false;
			m_isJumping = false;
			m_didAction = false;
			
			// Checks run in this order and each overwrites swipeDir, so when inputs clash the
			// later one wins: left over right, down over up.
			int swipeDir = getSwipeDirection();
			if (swipeDir == SwipeDirection.RIGHT || UnityEngine.Input.GetKeyDown(KeyCode.RightArrow))
			{
				m_horizontalDirection = 1;
	            m_didAction = true;
				swipeDir = SwipeDirection.RIGHT;
			}
			if (swipeDir == SwipeDirection.LEFT || UnityEngine.Input.GetKeyDown(KeyCode.LeftArrow))
			{
				m_horizontalDirection = -1;
				m_didAction = true;
				swipeDir = SwipeDirection.LEFT;
			}
			if (swipeDir == SwipeDirection.UP || UnityEngine.Input.GetKeyDown(KeyCode.UpArrow))
			{
				m_isJumping = true;
				m_didAction = true;
				swipeDir = SwipeDirection.UP;
			}
			if (swipeDir == SwipeDirection.DOWN || UnityEngine.Input.GetKeyDown(KeyCode.DownArrow))
			{
				m_isFalling = true;
				// A drop cancels a jump set in the same frame.
				m_isJumping = false;
				m_didAction = true;
				swipeDir = SwipeDirection.DOWN;
			}

			// 0 when nothing was pressed or swiped this frame.
			m_lastSwipeDir = swipeDir;
		}
		
		/******************/
		// GET AXIS VALUES
		/******************/
		
		// input to be used when there is normal horizontal move
		public override float HorizontalAxis
		{
			get 
			{
				if (m_autoMove == false)
				{
					return 0.0f;
				}
				else
				{
					CnCState cncState = m_stateController.getState() as CnCState;
					// While the state stops updating entities the character halts, but the
					// direction is kept for when it resumes.
					return cncState.updateEntities ? m_horizontalDirection : 0;
				}
			}
		}

		// input to be used when there is normal horizontal move
		public override int HorizontalAxisDigital
		{
			get 
			{
				if (m_autoMove == false)
				{
					return 0;
				}
				else
				{
					CnCState cncState = m_stateController.getState() as CnCState;
					return cncState.updateEntities ? m_horizontalDirection : 0;
				}
			}
		}
		
		// input to be used when there is normal horizontal move
		public override ButtonState HorizontalAxisState
		{
			get 
			{
				// if we dont want movement always return no input for movement, eg the player is game over
				if (m_autoMove == false)
				{
					return ButtonState.NONE;
				}
		
				// we are always moving, this could mean two states: the direction has changed, or we continue in same direction
				if (m_lastHorizontalDirection == m_horizontalDirection)
				{
					// we are still moving in the same direction
					return ButtonState.HELD;
				}
				else
				{
					// the direction has changed
					return ButtonState.DOWN;
				}
			}
		}

		// vertical for jump and fall
		public override float VerticalAxis
		{
			// -1 only in a frame where a drop registered. Jumps come through JumpButton, not this
			// axis.
			get { return m_isFalling ? -1 : 0; }
		}

		// vertical for jump and fall
		public override int VerticalAxisDigital
		{
			get { return m_isFalling ? -1 : 0; }
		}
		
		// vertical for jump and fall
		public override ButtonState VerticalAxisState
		{
			get 
			{ 
				CnCState cncState = m_stateController.getState() as CnCState;
				return cncState.updateEntities && m_isFalling ? ButtonState.DOWN : ButtonState.UP; 
			}
		}
		
		// input to be used when there is normal horizontal move
		public override float AltHorizontalAxis
		{
			get { return 0; }
		}
		
		// input to be used when there is normal horizontal move
		public override int AltHorizontalAxisDigital
		{
			get { return 0; }
		}
		
		// input to be used when there is normal horizontal move
		public override ButtonState AltHorizontalAxisState
		{
			get 
			{
				return ButtonState.UP;
			}
		}
		
		// input to be used when there is normal vertical actions, eg climb ups akin to jump, not used in simple controller
		public override float AltVerticalAxis
		{
			get { return 0; }
		}
		
		// input to be used when there is normal vertical actions, eg climb ups akin to jump, not used in simple controller
		public override int AltVerticalAxisDigital
		{
			get { return 0; }
		}
		
		// input to be used when there is normal vertical actions, eg climb ups akin to jump, not used in simple controller
		public override ButtonState AltVerticalAxisState
		{
			get 
			{
				/// always no input for vertical if we are auto just moving along a simple path
				return ButtonState.UP;
			}
		}
		
		/*****************/
		// GET BUTTON VALUES
		
		// only used by the simple controller for a jump, all the other buttons could be used though
		public override ButtonState JumpButton
		{
			get 
			{
				CnCState cncState = m_stateController.getState() as CnCState;
				// DOWN only for the Update where a jump registered and only while entities update,
				// never HELD.
				return cncState.updateEntities && m_isJumping ? ButtonState.DOWN : ButtonState.UP; 
			}
		}
		
		// not needed for our simple controller but could be used for other CnC's
		public override ButtonState RunButton
		{
			get { return ButtonState.UP; }
		}
		
		// not needed for our simple controller but could be used for other CnC's
		public override ButtonState PauseButton
		{
			get { return ButtonState.UP; }
		}
		
		// a special action we are doing right now, like a secret action happening, no used in simple controller
		public override ButtonState ActionButton
		{
			get 
			{
				// if we are a falling a little then let the action button cause a super fall
				CnCState cncState = m_stateController.getState() as CnCState;
				// Same signal as VerticalAxisState: DOWN only in a drop frame while entities
				// update.
				return cncState.updateEntities && m_isFalling ? ButtonState.DOWN : ButtonState.UP; 
			}
		}
		
		// whether we are inputting anything right now or not
		public override bool AnyKey
		{
			get { return false; }
		}
		
		// allow the caller to get the CnC button at a specific index #
		public override ButtonState GetActionButtonState(int buttonIndex)
		{
			return ButtonState.UP;
		}
		
		// allow caller to specify what state the button needs to be in
		public override void ForceButtonState(int index, ButtonState state)
		{
			// ignore since CnC can't be changed in this implementation
		}
		
		// allow caller to set the axi button, if they so desire
		public override bool SetAxis(KeyType type, string axis, bool reverseAxis)
		{
			// CnC can't set button states in this input implementation
			return false;
		}
		
		// allow caller to set the key, if they so desire
		public override bool SetKey(KeyType type, KeyCode keyCode)
		{
			// not supported, kinda a nop
			return false;
		}
		
		// allow caller to set the key, if they so desire
		public override bool SetKey(KeyType type, KeyCode keyCode, int keyNumber)
		{
			// not supported, kinda a nop
			return false;
		}
		
		// allow caller to get the key for a type
		public override KeyCode GetKeyForType(KeyType type, int keyNumber)
		{
			// not supported, kinda a nop
			return KeyCode.None;
		}
		
		// allow caller to get the axis for a type
		public override string GetAxisForType(KeyType type)
		{
			// not supported, kinda a nop
			return String.Empty;
		}
		
		// save the input states to storage
		public override bool SaveInputData()
		{
			return false;
		}
		
		// load from the save
		public override bool LoadInputData(string dataName)
		{
			return false;
		}
		
		// put data pack into the standard runtime data
		public override void LoadInputData(StandardInputData data)
		{
		}

		/// <summary>
		/// Returns one SwipeDirection value or 0. Touch is read as mouse button 0, and a drag held
		/// past the threshold reports its direction again every frame.
		/// </summary>
		public int getSwipeDirection()
		{
			int dir = 0;
			
			if (UnityEngine.Input.GetMouseButtonDown(0)) 
			{
				//save began touch 2d point
				fingerStartPos = UnityEngine.Input.mousePosition;
			}
			
			// Example: start (100,100), now (130,110). The distance of about 31.6 exceeds
			// minSwipeDist 10, and |x| 30 > |y| 10, so the result is RIGHT.
			if (UnityEngine.Input.GetMouseButton(0)) 
			{
				//present touch 2d point
				Vector2 fingerPos = UnityEngine.Input.mousePosition;
				float swipeDistance = (fingerPos - fingerStartPos).magnitude;
				
				//Did we swipe far enough to register?
				if (swipeDistance > minSwipeDist) 
				{
					Vector2 swipeDirectionVector = fingerPos - fingerStartPos;
					Vector2 swipeDirectionVectorNormalized = Vector2.zero;
					
					//Is the swipe predominantly to the Right / Left / Up / Down ?
					if(Mathf.Abs(swipeDirectionVector.x) > Mathf.Abs(swipeDirectionVector.y))
					{
						//Left or Right swipe
						swipeDirectionVectorNormalized = Vector2.right * Mathf.Sign(swipeDirectionVector.x);
					}
					else
					{
						//Up or Down swipe
						swipeDirectionVectorNormalized = Vector2.up * Mathf.Sign(swipeDirectionVector.y);
					}
					
					//having double issues....
					if(Math.Abs(swipeDirectionVectorNormalized.x) > float.Epsilon)
					{
						if (swipeDirectionVectorNormalized.x > 0.0f)
						{
							dir = SwipeDirection.RIGHT;
						}
						else
						{
							dir = SwipeDirection.LEFT;
						}
					}
					
					if(Math.Abs(swipeDirectionVectorNormalized.y) > float.Epsilon )
					{
						if (swipeDirectionVectorNormalized.y > 0.0f)
						{
							dir = SwipeDirection.UP;
						}
						else
						{
							dir = SwipeDirection.DOWN;
						}
					}
				}
			}
			
			return dir;
		}
	}
}
