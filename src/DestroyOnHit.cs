/*
 * Gives an object health that drops by the player's attack strength each time a
 * PlayerWeapon-tagged collider enters its trigger, with optional hit particles. When health falls
 * below zero, it spawns an optional ragdoll and is then deactivated or destroyed.
 */
using System;
using UnityEngine;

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
        player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerWeapon"))
        {
            float damage = player.GetAttackStrenght();
            health -= damage;
            // Particles only appear for positive damage, at the point on this object's bounds
            // closest to the weapon, and are destroyed after one play duration.
            if (!(damage <= 0) && onHitParticles != null)
            {
                Collider _collider = gameObject.GetComponent<Collider>();
                GameObject particles = (GameObject)(UnityEngine.Object.Instantiate(onHitParticles, _collider.ClosestPointOnBounds(other.bounds.center), other.transform.rotation));
                particles.particleSystem.Play();
                UnityEngine.Object.Destroy(particles, particles.particleSystem.duration);
            }

            // Health of exactly zero survives: with 10 health, two hits of 5 leave it at 0, and
            // only a third hit removes the object.
            if (!(health >= 0))
            {
                if (ragdollPrefab != null)
                {
                    GameObject ragdoll = (GameObject)(UnityEngine.Object.Instantiate(ragdollPrefab, transform.position, transform.rotation));
                    Utils.CopyTransformsRecurse(transform, ragdoll.transform);
                    foreach (Transform child in transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                if (onlyInactivate)
                    gameObject.SetActive(false);
                else
                    UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
