/*
 * Runs a match of the local player against a ghost. The trickset list is copied and shuffled once
 * at construction, and GetNextTrickset and GetOrderedIndex index it by CurrentTricksetIndex. Two
 * coroutine timers, a pre-start countdown and a per-trickset timer, report through events. When
 * the trickset timer expires it sets timeUp, which keeps the current trickset finished until
 * PrepareNextTrickset clears it. GetLevelResult turns the two players' scores into win, draw or
 * fail, with coin and bonus rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using elbeRo.Extensions;
using elbeRo.General;
using CYVATRA.Multiplayer.ViewModels;
using elbeRo.Singleton;
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using CYVATRA.Level;
using CYVATRA.Multiplayer.Score;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.Score;
using CYVATRA.Show;
using CYVATRA.Show.Tricks;
using UnityEngine;
using Coroutine = elbeRo.General.Coroutine;

namespace CYVATRA.Multiplayer.Level
{
  public class MultiplayerLevelController : PlayableLevelController
  {
    private List<AbstractTrickset> shuffledTricksets = new List<AbstractTrickset>();
    private Coroutine countDownTimer;
    private Coroutine tricksetTimer;
    private bool timeUp;

    public MultiplayerLevelController(MultiplayerLevelData level)
      : base(level)
    {
      // A null level leaves the shuffled list empty, so random order finds no trickset.
      this.shuffledTricksets.Clear();
      if (level == null)
        return;
      this.shuffledTricksets.AddRange(this.Level.Tricksets);
      this.shuffledTricksets.Shuffle<AbstractTrickset>();
    }

    public event Action<int> OnCountDownStart;

    public event Action<int> OnCountDownIntervall;

    public event Action OnCountDownFinished;

    public event Action<int> OnTricksetTimerStart;

    public event Action<int> OnTricksetTimerIntervall;

    public event Action OnTricksetTimerFinished;

    public MultiplayerLevelData MultiplayerLevel
    {
      get
      {
        return this.Level as MultiplayerLevelData;
      }
    }

    public override bool CurrentTricksetFinished
    {
      get
      {
        // A trickset also counts as finished once its timer has run out.
        return base.CurrentTricksetFinished || this.timeUp;
      }
    }

    public override void StartShowRuntime()
    {
      base.StartShowRuntime();
      // The local player sits on CurrentPlayerSide and the ghost's PlayerData fills the other
      // side.
      bool isLeft = MultiplayerUtilities.CurrentPlayerSide == Show.Side.Left;
      MultiplayerUtilities.LeftPlayer = !isLeft ? GhostManager.CurrentGhostPlayerData : LocalPlayer.CurrentPlayerData;
      MultiplayerUtilities.RightPlayer = !isLeft ? LocalPlayer.CurrentPlayerData : GhostManager.CurrentGhostPlayerData;
    }

    public override void CancelLevel()
    {
      // Clears the ghost and its PlayerData before the base cancel runs.
      GhostManager.UpdateGhostData(null);
      base.CancelLevel();
    }

    public override PlayableLevelResult GetLevelResult()
    {
      PlayerData leftPlayer = MultiplayerUtilities.LeftPlayer;
      PlayerData rightPlayer = MultiplayerUtilities.RightPlayer;
      // The score difference decides both results. For example, left 120 and right 100 give a diff
      // of 20, so left wins and right fails; equal scores give a draw to both.
      int diff = leftPlayer.ScoreData.CurrentScore - rightPlayer.ScoreData.CurrentScore;
      MatchResult leftResult = diff <= 0 ? (diff >= 0 ? MatchResult.Draw : MatchResult.Fail) : MatchResult.Win;
      MatchResult rightResult = diff >= 0 ? (diff <= 0 ? MatchResult.Draw : MatchResult.Fail) : MatchResult.Win;
      LeaderboardEntryViewModel opponentEntry = MultiplayerManager.OpponentEntry;
      // Opponent rank counts as 0 when there is no opponent entry. The bonus goes only to a player
      // marked IsUser; the other player gets 0.
      int bonusAmount = MultiplayerUtilities.GetBonusAmount(MultiplayerManager.PlayerLeague, opponentEntry == null ? 0 : opponentEntry.Rank);
      PlayerResult leftPlayerResult = new PlayerResult(leftPlayer, MultiplayerUtilities.GetMatchCoinReward(leftResult), !leftPlayer.IsUser ? 0 : bonusAmount, leftResult);
      PlayerResult rightPlayerResult = new PlayerResult(rightPlayer, MultiplayerUtilities.GetMatchCoinReward(rightResult), !rightPlayer.IsUser ? 0 : bonusAmount, rightResult);
      return new MultiplayerLevelResult(this.MultiplayerLevel, leftPlayerResult, rightPlayerResult);
    }

    public int GetOrderedIndex()
    {
      // Maps the current shuffled position back to the index in the authored list. For example, if
      // the second shuffled trickset is authored third, this returns 2.
      return this.Level.Tricksets.IndexOf(this.shuffledTricksets[this.CurrentTricksetIndex]);
    }

    public void StartCountdown(int time)
    {
      // Any running countdown is killed first so that two never run at once.
      this.CancelCountdownTimer();
      this.countDownTimer = this.CountDown(time, this.OnCountDownIntervall, this.OnCountDownStart, this.OnCountDownFinished);
    }

    public void CancelCountdownTimer()
    {
      if (this.countDownTimer == null)
        return;
      this.countDownTimer.KillCoroutine(null);
      this.countDownTimer = null;
    }

    public void StartTricksetTimer(int time)
    {
      this.CancelTricksetTimer();
      // On expiry, the finished event fires before timeUp is set, so handlers still see timeUp as
      // false.
      this.tricksetTimer = this.CountDown(time, this.OnTricksetTimerIntervall, this.OnTricksetTimerStart, () =>
      {
        if (this.OnTricksetTimerFinished != null)
          this.OnTricksetTimerFinished();
        this.timeUp = true;
      });
    }

    public void CancelTricksetTimer()
    {
      if (this.tricksetTimer == null)
        return;
      this.tricksetTimer.KillCoroutine(null);
      this.tricksetTimer = null;
    }

    private Coroutine CountDown(int target, Action<int> onInterval = null, Action<int> onStart = null, Action onComplete = null)
    {
      return Coroutine.Create(this.CountDownInternal(target, onInterval, onStart, onComplete), true, null);
    }

    private IEnumerator CountDownInternal(int from, Action<int> onInterval = null, Action<int> onStart = null, Action onComplete = null)
    {
      // onStart receives the start value, then each one-second step decrements the counter and
      // reports the new value. From 3 the calls are onStart(3), onInterval(2), onInterval(1),
      // onInterval(0), then onComplete. A start of 0 or less goes straight to onComplete.
      if (onStart != null)
        onStart(from);
      int counter = from;
      while (counter > 0)
      {
        // The pause check comes before each one-second wait; paused frames only yield.
        if (!CYVATRAGame.Paused)
        {
          yield return new WaitForSeconds(1f);
          --counter;
          if (onInterval != null)
            onInterval(counter);
          if (counter == 0)
            break;
        }
        yield return null;
      }
      if (onComplete != null)
        onComplete();
    }

    [Obsolete]
    private IEnumerator MovePlayerToSpawn(IPlayerAgent player, Vector3 target)
    {
      yield return null;
    }

    protected override AbstractTrickset GetNextTrickset()
    {
      // With RandomTricksetOrder the shuffled list is used, otherwise the authored order. An index
      // past the end, or an entry that is not a MultiplayerTrickset, gives null.
      if (Settings.RandomTricksetOrder)
      {
        if (this.shuffledTricksets.Count > this.CurrentTricksetIndex)
          return this.shuffledTricksets[this.CurrentTricksetIndex] as MultiplayerTrickset;
      }
      else if (this.Level.Tricksets.Count > this.CurrentTricksetIndex)
        return this.Level.Tricksets[this.CurrentTricksetIndex] as MultiplayerTrickset;
      return null;
    }

    protected override IEnumerator PrepareNextTrickset(Action<bool> onComplete)
    {
      MultiplayerTrickset trickset = this.GetNextTrickset() as MultiplayerTrickset;
      if (trickset)
      {
        // The player goes to its own side's position and the ghost goes to the other side's
        // position.
        Vector3 playerTarget = MultiplayerUtilities.CurrentPlayerSide != Show.Side.Left ? trickset.RightPlayerPosition : trickset.LeftPlayerPosition;
        Vector3 ghostTarget = MultiplayerUtilities.CurrentPlayerSide != Show.Side.Right ? trickset.RightPlayerPosition : trickset.LeftPlayerPosition;
        CYVATRA.Game.Dolphin.Dolphin dolphin = MonoBehaviourSingleton<CYVATRA.Game.Dolphin.Dolphin>.Instance;
        // Waits frame by frame until both the player dolphin and the ghost report a submerged
        // value above zero.
        while (dolphin.Buoyancy.submerged <= 0.0f || MonoBehaviourSingleton<Ghost>.Instance.Buoyancy.submerged <= 0.0f)
          yield return null;
        // Positioning and the start delay always run for the first trickset, and for later ones
        // only when PrepareTricksets is set.
        if (Settings.PrepareTricksets || this.CurrentTricksetIndex == 0)
        {
          Coroutine movePlayerRoutine = Coroutine.Create(this.MovePlayerToSpawn(dolphin, playerTarget), true, null);
          Coroutine moveGhostRoutine = Coroutine.Create(this.MovePlayerToSpawn(MonoBehaviourSingleton<Ghost>.Instance, ghostTarget), true, null);
          while (movePlayerRoutine.IsRunning || moveGhostRoutine.IsRunning)
            yield return null;
          yield return new WaitForSeconds(Settings.DelayTricksetStart);
        }
      }
      // Clearing timeUp makes CurrentTricksetFinished follow only the base state for the new
      // trickset. onComplete receives false when no trickset is left.
      this.timeUp = false;
      if (onComplete != null)
        onComplete(trickset != null);
    }
  }
}
