using Assets.Scripts.Game;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
namespace Tests {
public class DebugTest {
  private readonly ITestOutputHelper _o; public DebugTest(ITestOutputHelper o){_o=o;}
  [Fact] public void Two() {
    World.Launch(); var g = World.Play();
    for (int level=1; level<=3; level++) {
      var pot = g.ActivePot; var o = Host.Program.Opening(pot);
      _o.WriteLine($"level {level} cam {Camera.main.transform.position} pot {pot.transform.position} scale {pot.transform.localScale} opening {o[0]} {o[1]} {o[2]} region {pot.SpawnRegions[0].bounds.center} detectors {pot.PopcornDetectors.Count}");
      World.PourAcross();
      var pm = World.Find<PopcornManager>();
      _o.WriteLine($" popcorns {pm.Popcorns.Count} state {World.Find<LevelEvaluationManager>().State}");
      foreach (var d in pot.PopcornDetectors) _o.WriteLine($"  det {d.transform.position} {d.GetComponent<BoxCollider2D>().bounds.min} {d.GetComponent<BoxCollider2D>().bounds.max}");
      World.Run(15); if (g.IsGameOver) break;
      _o.WriteLine($" score {g.ScoreManager.Score} over {g.IsGameOver} state {World.Find<LevelEvaluationManager>().State}");
    }
    foreach (var l in World.Lines) _o.WriteLine(l);
    World.NoErrors();
  }
}}
