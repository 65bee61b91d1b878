/*
 * On every spill-count change, lights one cross per spilled popcorn and hides the panel while none
 * are spilled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    class CrossPanel : MonoBehaviour
    {
        public LevelEvaluationManager LevelEvaluationManager;
        public List<Cross> Crosses;
        public CanvasGroup CanvasGroup;
       

        public void Awake()
        {
            CanvasGroup.alpha = 0;
            LevelEvaluationManager.SpilledObjectsCountChanged += (sender, args) =>
            {
                // Crosses fill in list order. With 2 spilled and 3 crosses, the first two turn on
                // and the third turns off.
                for (int i = 0; i < Crosses.Count; i++)
                {
                    if (i + 1 <= LevelEvaluationManager.SpilledPopcorns)
                        Crosses[i].TurnOn();
                    else
                        Crosses[i].TurnOff();
                }
                //Making pretty. No need to show when nothing happened
                if(LevelEvaluationManager.SpilledPopcorns == 0)
                    CanvasGroup.alpha = 0;
                else
                    CanvasGroup.alpha = 1;
            };
        }
    }
}
