/*
 * Trigger volume that makes objects float and spawns splash and wake effects. Awake takes the
 * water surface and depth from this object's collider, and Start saves the scene fog. While a
 * Player-tagged collider stays inside, it gets a vertical force through its PlayerController, and
 * the fog switches to underwater settings or back. Non-kinematic rigidbodies instead get a buoyant
 * force applied directly. Effects spawn at the nearest point on the volume's bounds and are
 * throttled by per-volume timestamps.
 */
using System;

[Serializable]
public class WaterVolume : UnityEngine.MonoBehaviour
{
    private float waterLevel;
    private float floatHeight;
    /// <summary>
    /// These are the times after which the next wake or splash may spawn; starting at -1 lets the
    /// first one spawn at once.
    /// </summary>
    private float waterTranslFXTime = -1f;
    private float waterSplashFXTime = -1f;
    private bool defaultFog;
    private UnityEngine.Color defaultFogColor;
    private float defaultFogDensity;
    private float defaultFogStart;
    private float defaultFogEnd;
    private UnityEngine.FogMode defaultFogMode;
    public bool applyBounce = true;
    public float bounceDamp = 0.0375f;
    public UnityEngine.GameObject waterSplashFX;
    public float waterSplashFXInterval;
    public float waterSplashFXTimeOut;
    public UnityEngine.GameObject waterTranslFX;
    public float waterTranslFXInterval;
    public UnityEngine.Color fogColor = new UnityEngine.Color(0, 0.4f, 0.7f, 1);
    public float fogDensity = 1;
    public float fogStart;
    public float fogEnd = 7.5f;
    public float underWaterHeight = 1f;

    public virtual void Awake()
    {
        // The collider's top counts as the water surface, and its height is the depth over which
        // buoyancy fades to zero.
        waterLevel = this.GetComponent<UnityEngine.Collider>().bounds.max.y;
        floatHeight = this.GetComponent<UnityEngine.Collider>().bounds.size.y;
    }

    public virtual void Start()
    {
        // Saved so SetUnderwater can restore the scene fog when the player is no longer deep
        // enough.
        defaultFog = UnityEngine.RenderSettings.fog;
        defaultFogMode = UnityEngine.RenderSettings.fogMode;
        defaultFogColor = UnityEngine.RenderSettings.fogColor;
        defaultFogDensity = UnityEngine.RenderSettings.fogDensity;
        defaultFogStart = UnityEngine.RenderSettings.fogStartDistance;
        defaultFogEnd = UnityEngine.RenderSettings.fogEndDistance;
    }

    public virtual void OnTriggerEnter(UnityEngine.Collider other)
    {
        // A splash spawns only once Time.time has passed the stored time, and is destroyed after
        // waterSplashFXTimeOut seconds.
        if (!(waterSplashFXTime >= UnityEngine.Time.time))
        {
            var position = this.GetComponent<UnityEngine.Collider>().ClosestPointOnBounds(other.bounds.center);

            var splash = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(waterSplashFX, position, UnityEngine.Quaternion.identity);

            UnityEngine.Object.Destroy(splash, waterSplashFXTimeOut);

            waterSplashFXTime = UnityEngine.Time.time + waterSplashFXInterval;
        }
    }

    public virtual void OnTriggerStay(UnityEngine.Collider other)
    {
        float forceFactor = 0f;
        UnityEngine.Vector3 xzVelocity = new UnityEngine.Vector3();
        if (other.CompareTag("Player"))
        {
            if (applyBounce)
            {
                // Buoyancy is measured at a point a quarter of the collider's height above its
                // centre.
                forceFactor = this.CalculateForceFactor(other.bounds.center.y + other.bounds.size.y / 4);
                if (!(forceFactor <= 0))
                {
                    var controller = other.GetComponent<PlayerController>();
                    controller.SetInWaterVerticalForce(forceFactor, bounceDamp);
                }
            }

            // The player counts as underwater when the water top is more than underWaterHeight
            // above the player's top: with a water top of 5, a player top of 3.5 and a limit of 1,
            // 5 - 3.5 = 1.5 > 1, so the fog switches on.
            this.SetUnderwater(this.GetComponent<UnityEngine.Collider>().bounds.max.y - other.bounds.max.y > underWaterHeight);

            var charController = other.GetComponent<UnityEngine.CharacterController>();
            xzVelocity = new UnityEngine.Vector3(charController.velocity.x, 0, charController.velocity.z);

            // A wake needs a horizontal speed of at least 0.1 and a passed cooldown; the effect is
            // placed the distance covered in 0.25 seconds ahead.
            if (!(waterTranslFXTime >= UnityEngine.Time.time) && !(xzVelocity.magnitude < 0.1f))
            {
                this.ShowWaterTranslationFX(other, xzVelocity * 0.25f);
                waterTranslFXTime = UnityEngine.Time.time + waterTranslFXInterval;
            }
        }
        else if (other.GetComponent<UnityEngine.Rigidbody>() != null)
        {
            if (applyBounce && !other.GetComponent<UnityEngine.Rigidbody>().isKinematic)
            {
                forceFactor = this.CalculateForceFactor(other.bounds.center.y + other.bounds.size.y / 4);
                // Gravity is reversed and scaled by forceFactor minus the damped vertical speed,
                // and by mass. For a body at rest with forceFactor 1, this equals its weight and
                // cancels gravity, while upward speed reduces the force.
                if (!(forceFactor <= 0))
                    other.GetComponent<UnityEngine.Rigidbody>().AddForce(-UnityEngine.Physics.gravity * (forceFactor - other.GetComponent<UnityEngine.Rigidbody>().velocity.y * bounceDamp) * other.GetComponent<UnityEngine.Rigidbody>().mass);
            }

            xzVelocity = new UnityEngine.Vector3(other.GetComponent<UnityEngine.Rigidbody>().velocity.x, 0, other.GetComponent<UnityEngine.Rigidbody>().velocity.z);
            if (!(waterTranslFXTime >= UnityEngine.Time.time) && !(xzVelocity.magnitude < 0.1f))
            {
                this.ShowWaterTranslationFX(other, xzVelocity * 0.25f);
                waterTranslFXTime = UnityEngine.Time.time + waterTranslFXInterval;
            }
        }
    }

    public virtual void LateUpdate()
    {
    }

    private float CalculateForceFactor(float centerY)
    {
        // The result is 1 at the surface, larger below it, and 0 a full depth above it: with
        // waterLevel 10, floatHeight 4 and centerY 8, it gives 1 - (-2)/4 = 1.5.
        return 1f - (centerY - waterLevel) / floatHeight;
    }

    private void ShowWaterTranslationFX(UnityEngine.Collider other, UnityEngine.Vector3 xzVelocity)
    {
        var position = this.GetComponent<UnityEngine.Collider>().ClosestPointOnBounds(other.bounds.center);

        var translFX = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(waterTranslFX, position + xzVelocity, UnityEngine.Quaternion.identity);

        // Wake objects live for a fixed 3 seconds, while a splash's lifetime comes from
        // waterSplashFXTimeOut.
        UnityEngine.Object.Destroy(translFX, 3f);
    }

    public virtual float GetWaterLevel()
    {
        return waterLevel;
    }

    private void SetUnderwater(bool under)
    {
        if (under)
        {
            UnityEngine.RenderSettings.fog = true;
            // Exponential fog uses density rather than the start and end distances, though both
            // are still set.
            UnityEngine.RenderSettings.fogMode = UnityEngine.FogMode.Exponential;
            UnityEngine.RenderSettings.fogColor = fogColor;
            UnityEngine.RenderSettings.fogDensity = fogDensity;
            UnityEngine.RenderSettings.fogStartDistance = fogStart;
            UnityEngine.RenderSettings.fogEndDistance = fogEnd;
        }
        else
        {
            UnityEngine.RenderSettings.fog = defaultFog;
            UnityEngine.RenderSettings.fogMode = defaultFogMode;
            UnityEngine.RenderSettings.fogColor = defaultFogColor;
            UnityEngine.RenderSettings.fogDensity = defaultFogDensity;
            UnityEngine.RenderSettings.fogStartDistance = defaultFogStart;
            UnityEngine.RenderSettings.fogEndDistance = defaultFogEnd;
        }
    }
}
