/*
 * Checks the main panel built from a fresh save and the redeem-code flow against a local HTTP
 * server. The redeem test starts ActServer on a free loopback port and points act_url at it. It
 * closes the server in finally, so the last click runs with the server gone and expects a
 * different error.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SceneShowsTheMainPanelAsTheSavedQuestMakesIt()
	{
		Play.Start();
		Play.Wait(0.5f);
		Assert.True(GameObject.Find("UI Root/UI1"));
		Assert.Equal("[ffff00]找村长接任务[-]", Play.Text("UI1/UITask/TaskDec"));
		Assert.Equal("[ffff00]村长[-]", Play.Text("UI1/cunZhang/Name"));
		Assert.True(GameObject.Find("UI1/businessman"));
		Assert.False(GameObject.Find("UI1/Upgrade"));
		Assert.False(GameObject.Find("UI1/EndLess"));
		Assert.False(GameObject.Find("UI1/girl"));
		Assert.False(GameObject.Find("UI1/Transfer"));
		// The hero starts at local position (100, 0, 0).
		Assert.Equal(new Vector3(100, 0, 0), GameObject.Find("BattleMap/Hero").transform.localPosition);
	}

	[Fact]
	public void RedeemCodeIsPaidOnceFromTheServer()
	{
		int port = FreePort();
		HttpListener server = ActServer.Start(port, Path.Combine(AppContext.BaseDirectory, "codes.txt"));
		try
		{
			Play.NewSave();
			PlayerPrefs.SetInt("Story", 1);
			PlayerPrefs.SetString("act_url", "http://127.0.0.1:" + port + "/");
			Play.Load();
			Play.Click("UI1/Pause");
			Play.Click("UIPause/Activity");
			GameObject.Find("UIActivity/Code").GetComponent<UIInput>().value = "12345";
			Play.Click("UIActivity/Ok");
			Play.Wait(0.1f);
			Assert.Equal(100, GameDataScript.Money);
			Assert.Equal(10, GameDataScript.Daimond);
			// Both rewards appear in one tip.
			Assert.Contains("金币 * 100钻石 * 10", Play.Tips());

			// Redeeming the same code again is rejected and Money stays 100.
			Play.Click("UIActivity/Ok");
			Play.Wait(0.1f);
			Assert.Contains("无效的兑换码", Play.Tips());
			Assert.Equal(100, GameDataScript.Money);
		}
		finally
		{
			server.Close();
		}
		Play.Click("UIActivity/Ok");
		Play.Wait(0.1f);
		Assert.Contains("错误的兑换码", Play.Tips());
	}

	static int FreePort()
	{
		// Port 0 lets the system pick a free port. Stopping the listener releases it for
		// ActServer.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
