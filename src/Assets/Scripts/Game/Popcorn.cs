/*
 * Represents one kernel that can be popped, enlarged or burnt. Awake picks a random look for the
 * popped sprite; Pop swaps the unpopped child for the popped one, kicks the body in a random
 * direction with a PoppingForce impulse and raises Popped; Enlarge and Burn set Type, which Pop
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.General;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Game
{
    internal class Popcorn : MonoBehaviour
    {
        public GameObject UnpoppedPopcorn;
        public GameObject PoppedPopcorn;
        public List<Sprite> PopcornSprites;
        public Sprite GiantKernel;
        public List<Color> PopcornColors;
        public Rigidbody2D Rigidbody;

        public float PoppingForce = 0.5f;
        public float GiantMutatorScale = 2f;

        public event EventHandler Popped;
        public PopcornType Type { get; private set; }
        public bool IsPopped { get; private set; }

        public void Awake()
        {
            UnpoppedPopcorn.gameObject.SetActive(true);
            PoppedPopcorn.gameObject.SetActive(false);
            var visualizer = PoppedPopcorn.GetComponent<SpriteRenderer>();
            // Both lists need at least one entry; Random.Range with int bounds excludes the upper
            // bound, so any index it returns is valid.
            visualizer.sprite = PopcornSprites.Count > 1 ? PopcornSprites[UnityEngine.Random.Range(0, PopcornSprites.Count)] : PopcornSprites[0];
            visualizer.color = PopcornColors.Count > 1 ? PopcornColors[UnityEngine.Random.Range(0, PopcornColors.Count)] : PopcornColors[0];
        }

        public void Pop()
        {
            // A burnt kernel stays unpopped, and IsPopped stays false.
            if (Type == PopcornType.Burnt)
                return;

            UnpoppedPopcorn.gameObject.SetActive(false);
            PoppedPopcorn.gameObject.SetActive(true);

            Rigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized*PoppingForce, ForceMode2D.Impulse);

            IsPopped = true;
            if (Popped != null)
                Popped.Invoke(this, EventArgs.Empty);
        }

        public void Enlarge()
        {
            Type = PopcornType.Massive;
            // Scale is multiplied, so each call compounds: two calls give four times the size.
            transform.localScale *= GiantMutatorScale;
            UnpoppedPopcorn.GetComponent<SpriteRenderer>().sprite = GiantKernel;
        }

        public void Burn()
        {
            Type = PopcornType.Burnt;
            UnpoppedPopcorn.GetComponent<SpriteRenderer>().color = Color.gray;
        }
    }
}
