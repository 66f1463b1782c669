/*
 * Tracks progress through a fixed list of level assignments and then through a final loop that
 * repeats forever, all driven by the single counter curLevel. StartGame resets the round count for
 * each level and spawns the first scenery. LevelFinished records the level just played, raises its
 * round count, advances the counter, raises difficulty when the new assignment asks for it, and
 * swaps the scenery. Static properties reach state through Inst, which is found in the scene on
 * first use, so StartGame must run before anything reads CurrentRound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class GameScripter : MonoBehaviour {
	
	[Serializable]
	public class LevelAssignment {
		public Level level;
		public bool difficultyUp;
	}
	
	public LevelAssignment[] levelProgression, finalLevelLoop;
	
	static public LevelAssignment CurrentLevelAssignment {
		get {
			if (FinalLoop)
				return Inst.finalLevelLoop[(Inst.curLevel-Inst.levelProgression.Length) % Inst.finalLevelLoop.Length];
			else
				return Inst.levelProgression[Inst.curLevel];
		}
	}
	static public Level CurrentLevel {
		get {
			return CurrentLevelAssignment.level;
		}
	}
	static public Level LastLevel { get; private set; }
	Dictionary<Level, int> LevelRounds;
	static public Level CurrentCannon { get { return CurrentFlightMode ? Level.NeverlandFlight : CurrentLevel; } }
	static public int CurrentRound { get { return Inst.LevelRounds[CurrentLevel]; } }
	static public bool CurrentFlightMode {
		get {
			// Flight mode is chosen from whether the enum value's name contains "Flying", or
			// whether the level is Neverland.
			return CurrentLevel.ToString ().Contains ("Flying") ||
				CurrentLevel == Level.Neverland;
		}
	}
	static public bool FinalLoop {
		get {
			return Inst.curLevel >= Inst.levelProgression.Length;
		}
	}

  static public int RoundsComplete {
    get {
      return Inst.curLevel;
    }
  }

  static public Level PreviousCannon { get; private set; }
	int curLevel;
	
	static public GameObject CurrentScenery { get; set; }
	static GameScripter _inst;
	static public GameScripter Inst {
		get {
			return _inst ? _inst : _inst = FindObjectOfType<GameScripter>();
		}
	}
	
	public void StartGame () {
		LevelRounds = new Dictionary<Level, int>();
		// Keys are made by casting 0..count-1, so every member is covered only while the enum
		// values run 0, 1, 2 and so on with no gaps.
		for (int i = 0; i < Enum.GetNames(typeof(Level)).Length; i++)
		{
			LevelRounds[(Level)i] = GameManager.Inst.debugStartingRound;
		}
		curLevel = 0;
		CurrentScenery = Instantiate(GameManager.Inst.environmentScenery[(int)CurrentLevel], Vector3.zero, Quaternion.identity) as GameObject;
	}
	
	public void LevelFinished () {
		LastLevel = CurrentLevel;
		Destroy(CurrentScenery);
		LevelRounds[CurrentLevel]++;
		
		// This is read before curLevel advances, because CurrentCannon depends on the current
		// level.
		PreviousCannon = CurrentCannon;
		this.curLevel++;
		// The flag is taken from the assignment just entered, not from the one just finished.
		if (CurrentLevelAssignment.difficultyUp) {
			GameManager.Difficulty++;
			GameManager.CurrentDifficultyHue = curLevel >= this.levelProgression.Length ? 1 : 0;
			GameManager.Inst.UpdateColours();
		}
		
		CurrentScenery = Instantiate(GameManager.Inst.environmentScenery[(int)CurrentLevel], Vector3.zero, Quaternion.identity) as GameObject;
		System.GC.Collect();
	}
}
