using System;
using System.Collections.Generic;

/// <summary>
/// Stateパターン用クラス
/// </summary>
public class StateMachine<Type> {
  class State {
    public State() {
      Enter = EmptyAction;
      Update = EmptyAction;
      Exit = EmptyAction;
    }

    public State(Action enter, Action update, Action exit) {
      // A null delegate becomes a no-op, so callers can pass null for any phase they do not need.
      Enter = enter != null ? enter : EmptyAction;
      Update = update != null ? update : EmptyAction;
      Exit = exit != null ? exit : EmptyAction;
    }

    public Action Enter { get; private set; }
    public Action Update { get; private set; }
    public Action Exit { get; private set; }

    private static void EmptyAction() { }
  }

  private State currentState, nextState;
  private Dictionary<Type, State> stateTable = new Dictionary<Type, State>();

  public StateMachine() { }

  public Type nowKey { get; private set; }

  /// <summary>
  ///   Stateを追加.
  /// </summary>
  /// <param name="key">State name.</param>
  /// <param name="enter">Enter delegate.</param>
  /// <param name="update">Update delegate.</param>
  /// <param name="exit">Exit delegate.</param>
  public void Add(Type key, Action enter = null, Action update = null, Action exit = null) {
    stateTable[key] = new State(enter, update, exit);
  }

  /// <summary>
  ///   Stateへの遷移をマーク.
  /// </summary>
  /// <param name="key">State name.</param>
  public void SetState(Type key) {
    // The transition only takes effect on the next Update call, but nowKey changes immediately. An
    // unknown key throws KeyNotFoundException.
    nextState = stateTable[key];
    nowKey = key;
  }

  /// <summary>
  ///   Stateの更新.
  /// </summary>
  public void Update() {
    // Exit runs before Enter. Setting the state that is already current causes no re-entry,
    // because the comparison is by reference.
    if (nextState != currentState) {
      if (currentState != null) {
        currentState.Exit();
      }

      currentState = nextState;
      currentState.Enter();
    }

    // Calling Update before any SetState, or after Clear, throws because currentState is null.
    currentState.Update();
  }

  /// <summary>
  ///   State name は比較するキーと一致するか.
  /// </summary>
  /// <param name="state">State name.</param>
  public bool IsStateEquals(Type state) {
    // For a reference Type, this throws before any SetState call because nowKey is still null.
    return nowKey.Equals(state);
  }

  /// <summary>
  ///   全Stateを削除.
  /// </summary>
  public void Clear() {
    // Exit is not called on the current state, and nowKey keeps its old value.
    stateTable.Clear();
    currentState = null;
    nextState = null;
  }
}
