  /*
   * Picks the store entry for the running platform at Awake, shows its name in whichever text
   * components are assigned, and opens its URL when clicked.
   */
  using UnityEngine;

  /// <summary>
  /// One store entry set in the inspector: the display name, the platform it applies to, and the
  /// address to open.
  /// </summary>
  [System.Serializable]
  public class MarketInfo
  {
    public string name;
    
    public RuntimePlatform platform;
    
    public string url;
  }
  
  [System.Serializable]
  public class OpenMarketScreen : MonoBehaviour
  {
    public MarketInfo[] markets;
    
    public TextMesh textMesh;

    public UnityEngine.UI.Text uiText;
    
    private MarketInfo currentMarket;
    
    public virtual void Awake()
    {
        // The last entry matching the platform wins; with no match (e.g. in the editor) the
        // texts keep their authored name and OpenMarket opens nothing.
        foreach (MarketInfo m in this.markets)
        {
            if (Application.platform == m.platform)
            {
                this.currentMarket = m;
            }
        }
        if (this.textMesh != null && this.currentMarket != null)
        {
            this.textMesh.text = this.currentMarket.name;
        }
        if (this.uiText != null && this.currentMarket != null)
        {
            this.uiText.text = this.currentMarket.name;
        }
    }
    
    public virtual void OnClick(Vector2 touchPosition)
    {
        // The touch position is ignored; any click opens the chosen store.
        OpenMarket();
    }
    
    public virtual void OpenMarket()
    {
        // With no entry for this platform, the call does nothing.
        if (this.currentMarket != null)
        {
            Application.OpenURL(this.currentMarket.url);
        }
    }
  }
