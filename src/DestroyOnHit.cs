using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Loses health when struck by a "PlayerWeapon" trigger, spawning hit particles and optionally a
/// ragdoll when health drops below zero.
/// </summary>
[Serializable]
public class DestroyOnHit : MonoBehaviour
{
    private PlayerController player;

    public float health;

    public GameObject onHitParticles;

    public GameObject ragdollPrefab;

    public bool onlyInactivate;

    public virtual void Start()
    {
        // Needs a "Player" object with PlayerController at Start.
        player = (PlayerController)(((GameObject.FindWithTag("Player")).GetComponent(typeof(PlayerController))));
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerWeapon"))
        {
            float damage = player.GetAttackStrenght();
            // Damage comes from the player's current attack strength, not from the weapon
            // touching.
            health -= damage;
            // Zero or negative damage shows no particles.
            if (!(damage <= 0) && onHitParticles != null)
            {
                Collider _collider = (Collider)gameObject.GetComponent(typeof(Collider));
                GameObject go = (GameObject)(UnityEngine.Object.Instantiate(onHitParticles, _collider.ClosestPointOnBounds(other.bounds.center), other.transform.rotation));
                go.particleSystem.Play();
                // Particles are removed once their duration ends.
                UnityEngine.Object.Destroy(go, go.particleSystem.duration);
            }

            System.Collections.IEnumerator enumerator = default(System.Collections.IEnumerator);
            // Health of exactly zero survives; it must go below zero, e.g. health 10 takes two
            // hits of 5 and dies on a third.
            if (!(health >= 0))
            {
                if (ragdollPrefab != null)
                {
                    GameObject us = (GameObject)(UnityEngine.Object.Instantiate(ragdollPrefab, transform.position, transform.rotation));
                    // The ragdoll copies the current pose before this object's children are
                    // hidden.
                    Utils.CopyTransformsRecurse(transform, us.transform);
                    enumerator = UnityRuntimeServices.GetEnumerator(transform);
                    while (enumerator.MoveNext())
                    {
                        object item = enumerator.Current;
                        if (!(item is Transform))
                            item = RuntimeServices.Coerce(item, typeof(Transform));
                        var me = ((Transform)item);
                        me.gameObject.SetActive(false);
                        UnityRuntimeServices.Update(enumerator, me);
                    }
                }

                // onlyInactivate keeps the object for later reuse instead of destroying it.
                if (onlyInactivate)
                    gameObject.SetActive(false);
                else
                    UnityEngine.Object.Destroy(gameObject);
            }
        }
    }

    public virtual void Main()
    {
    }
}
