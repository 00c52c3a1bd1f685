/*
 * Simple state machine for one GameObject. States are registered under string keys and bound to
 * that object. ChangeState runs the old state's OnExit and then the new state's OnEnter. OnUpdate
 * does nothing until some state has been entered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Machine { //状态机，用于管理控制对象的所有状态
    //状态机要控制的对象
    public GameObject gameObject { get; private set; }

    Dictionary<string, BaseState> stateDict = new Dictionary<string, BaseState>(); //保存该对象所有可能的状态

    BaseState m_currentState; //当前状态

    public Machine(GameObject go) { //构造方法，需要传入控制的对象
        gameObject = go;
    }

    public void Register(string key, BaseState state) { //向状态机注册状态
        // Dictionary.Add throws on a duplicate key, so each key can be registered once.
        stateDict.Add(key, state);
        state.Register(gameObject);
    }

    public void OnUpdate() { //状态机帧更新
        if (m_currentState != null) {
            m_currentState.OnUpdate();
        }
    }

    public void ChangeState(string key) { //切换状态
        if (m_currentState != null) {
            m_currentState.OnExit();
        }
        // An unregistered key throws KeyNotFoundException after OnExit has already run, leaving
        // the old state current.
        m_currentState = stateDict[key];
        m_currentState.OnEnter();
    }
}
