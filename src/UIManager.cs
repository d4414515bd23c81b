/*
 * Scene-wide holder of UI object references, kept unique through SingletonBehaviour.
 */
using UnityEngine;

using Game.UI;
using SolsaVex;

using Data;

/// <summary>
/// UI管理
/// </summary>
public class UIManager : SingletonBehaviour<UIManager>
{
	public UnityEngine.GameObject startButtonObject;
	public UnityEngine.GameObject rankingButtonObject; 
	
	// 起動中別なアプリへ
	public UnityEngine.GameObject titleButtonObject;
	public UnityEngine.GameObject titleLabelObject;

	//スコア表示ラベル
	public UnityEngine.GameObject scoreLabelObject;

	void Awake () 
	{
        if (this != UIManager.Instance)
        {
            // Destroy(this) removes only this duplicate component and leaves its GameObject in
            // place.
            Destroy(this);
            return;
        }
	}

	// Use this for initialization
	void Start ()
	{
	}
}
