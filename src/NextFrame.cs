  /*
   * Plays a sequence of frames, each switching on its own images and showing localized text. It
   * advances when a timer runs out, when Confirm is pressed, or after a horizontal swipe.
   * nextFrameNum is the index of the frame to show next, so the frame on screen is nextFrameNum -
   * 1, and each advance hides that frame before showing the next. Start shows frame 0 and, when
   * levelToLoad is set, begins loading that level with activation held back. Once the list runs
   * out, finished is set and Update releases the loaded level on every later frame.
   */
  using UnityEngine;
  
  [System.Serializable]
  public class NextFrame : MonoBehaviour
  {
    public GUIText guiTextOutput;
    
    public LayerParallax[] layerParallax;
    
    public Frame[] frameList;
    
    private string[] text;
    
    private Rect baseTextRect;
    
    private float textLineDistance;
    
    /// <summary>
    /// A negative value means no level is loaded or activated when the sequence ends.
    /// </summary>
    public int levelToLoad = -1;
    
    public float waitUntil;
    
    private int nextFrameNum = 0;
    
    /// <summary>
    /// Absolute Time.fixedTime deadline for the automatic advance, pushed back by waitUntil on
    /// every advance.
    /// </summary>
    private float nextFrameCountDown = 0;
    
    public VirtualJoystick virtualJoystick;
    
    private int accAButtonID = -1;
    
    [System.NonSerialized]
    public bool finished = false;
    
    public GameObject onFinishGO = null;
    
    public float delayTouch = 0.1f;
    
    /// <summary>
    /// Minimum horizontal drag between two samples that counts as a swipe, in the same units as the
    /// positions given to OnClick and OnDrag.
    /// </summary>
    public float sensibilityTouch = 0.125f;
    
    private Vector2 curTouchPosition;
    
    private Vector2 lastTouchPosition;
    
    private float delayTouchAcc;
    
    private bool clicked;
    
    private AsyncOperation async;
    
    public virtual void Awake()
    {
        GUIScaler.Initialize();
        textLineDistance = 45 * GUIScaler.dpiScale;
        baseTextRect = new Rect(10 * GUIScaler.horiResScale, Screen.height - 30 * GUIScaler.resScale, Screen.width - (20 * GUIScaler.horiResScale), this.textLineDistance);
    }
    
    public virtual void Start()
    {
        this.NextFrameCall();
        if (this.levelToLoad >= 0)
        {
            this.async = Application.LoadLevelAsync(this.levelToLoad);
            // Holding activation back lets the level load while the frames play; Update allows
            // activation only after finished is set.
            this.async.allowSceneActivation = false;
        }
    }
    
    public virtual void Update()
    {
        if (!this.finished)
        {
            if ((this.nextFrameCountDown < Time.fixedTime || Input.GetButtonDown("Confirm")))
            {
                this.NextFrameCall();
            }
            else
            {
                this.CheckTouchInput();
            }
        }
        else
        {
            if (this.levelToLoad >= 0)
            {
                this.async.allowSceneActivation = true;
            }
        }
    }
    
    private void CheckTouchInput()
    {
        if (this.delayTouchAcc > this.delayTouch)
        {
            float dragX = this.lastTouchPosition.x - this.curTouchPosition.x;
            // Example: with delayTouch 0.1 and sensibilityTouch 0.125, a touch at x 0.5 dragged to
            // 0.3 within one sample gives |0.2| >= 0.125, so the frame advances once. clicked then
            // stays false until the next OnClick, so one long drag never advances twice.
            if (this.clicked && (Mathf.Abs(dragX) >= this.sensibilityTouch))
            {
                this.NextFrameCall();
                this.clicked = false;
            }
            this.lastTouchPosition = this.curTouchPosition;
            this.delayTouchAcc = 0;
        }
        else
        {
            this.delayTouchAcc += Time.deltaTime;
        }
    }
    
    public virtual void OnClick(Vector2 touchPosition)
    {
        // Setting both positions to the same point makes a fresh touch start with zero drag.
        this.lastTouchPosition = this.curTouchPosition = touchPosition;
        this.clicked = true;
    }
    
    public virtual void OnDrag(Vector2 touchPosition)
    {
        this.curTouchPosition = touchPosition;
    }
    
    private void NextFrameCall()
    {
        Frame frame;
        this.nextFrameCountDown = Time.fixedTime + this.waitUntil;
        if (this.nextFrameNum > 0)
        {
            frame = this.frameList[this.nextFrameNum - 1];
            foreach (GameObject image in frame.frameImages)
            {
                image.SetActive(false);
            }
        }
        // With an empty frameList, the first call from Start already finishes the sequence.
        if (this.nextFrameNum > this.frameList.Length - 1)
        {
            this.finished = true;
            if (this.onFinishGO != null)
            {
                this.onFinishGO.SetActive(true);
            }
            if (this.guiTextOutput != null)
            {
                this.guiTextOutput.text = string.Empty;
            }
        }
        else
        {
            frame = this.frameList[this.nextFrameNum];
            foreach (GameObject image in frame.frameImages)
            {
                image.SetActive(true);
            }
            string text = I18nTextLoader.GetI18nText(frame.textID);
            if (this.guiTextOutput != null)
            {
                // Null text shows as empty. The wrap argument scales with resolution: for example,
                // horiResScale 1 and dpiScale 2 give 40.
                this.guiTextOutput.text = ((text != null) ? Utils.BreakString(text, (int)(80 * GUIScaler.horiResScale / GUIScaler.dpiScale)) : string.Empty);
            }
            this.nextFrameNum++;
        }
    }
  }
