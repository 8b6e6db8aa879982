/*
 * Sends a redemption code to a server as a form post and grants the items named in the JSON reply.
 * Both public entry points start the DoSendHttpReq coroutine. The coroutine flattens the reply
 * through accessData into the KeyArr and ValueArr lists, then scans them for a status code and up
 * to two item id and count pairs. Instance is set in Awake, so callers can use it only after this
 * component has woken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 兑换码，发送到服务器并发放奖励
/// </summary>
public class HttpScript : MonoBehaviour
{
	public static HttpScript Instance;
	public const string PT = "dy";
	
	private List<string> KeyArr;
	private List<int> ValueArr;
	
	private void Awake()
	{
		Instance = this;
		KeyArr = new List<string>();
		ValueArr = new List<int>();
	}
	/// <summary>
	/// 进入测试模式
	/// </summary>
	public void TestHttp()
	{
		TestHttp(PT);
	}
	public void TestHttp(string tType)
	{
		StartCoroutine(DoSendHttpReq(tType,"12345"));
	}
	public void SendActCodeToServer(string code)
	{
		StartCoroutine(DoSendHttpReq(PT,code));
	}
	
	IEnumerator DoSendHttpReq(string pt,string Code)
	{
		// The target URL can be overridden with the PlayerPrefs key act_url; otherwise the
		// built-in default is used.
		string url = PlayerPrefs.GetString("act_url", "http://203.0.113.10/");
		WWWForm form = new WWWForm();

		form.AddField("pt", pt);
		form.AddField("param", Code);
		WWW res = new WWW(url, form);
		yield return res;
		if (res.error != null)
		{
			BattleMap.ShowTips("错误的兑换码");
		}
		else
		{
			JSONObject j = new JSONObject(res.text);
			KeyArr.Clear();
			ValueArr.Clear();
			accessData(j);
			bool IsOk = false;
			int p1=0,p2=0,n1=0,n2=0;
			// For the "code" key, a value of 1 shows the invalid-code tip and 0 marks success. Any
			// other value does neither, so nothing is granted.
			for (int i = 0; i < KeyArr.Count; i ++) 
			{
				if(KeyArr[i]=="code")
				{
					if(ValueArr[i]==1)
						BattleMap.ShowTips("无效的兑换码");
					else if(ValueArr[i]==0)
						IsOk=true;
				}
				else 
				{
					switch(KeyArr[i])
					{
						case "p1":p1=ValueArr[i];break;
						case "p2":p2=ValueArr[i];break;
						case "n1":n1=ValueArr[i];break;
						case "n2":n2=ValueArr[i];break;
					}		
				}
			}
			
			if(IsOk)
			{
				string tips=string.Empty;
				// A slot is granted only when both its id and its count are positive. Ids 200 and
				// 201 also add a label to the tip, and other ids are granted without one.
				if(p1>0&&n1>0)
				{
					if(p1==200)
					{
						tips+="金币"+" * "+n1.ToString();	
					}else if( p1 == 201)
    				{
						tips+="钻石"+" * "+n1.ToString();	
					}
					GameDataScript.BagPropsAdd(p1,n1);
				}
				
				if(p2>0&&n2>0)
				{
					if(p2==200)
					{
						tips+="金币"+" * "+n2.ToString();	
					}else if( p2 == 201)
    				{
						tips+="钻石"+" * "+n2.ToString();	
					}
					GameDataScript.BagPropsAdd(p2,n2);
				}
				
				BattleMap.ShowTips(tips);
			}
		}
	}
	/// <summary>
	/// Walks the JSON depth first. Each object key is pushed before its value is visited, but only
	/// string and number leaves push a value, so the index pairing holds only for a flat object
	/// with numeric leaves. A string that is not an integer makes int.Parse throw.
	/// </summary>
	private void accessData(JSONObject obj){ 
       switch(obj.type){ 
          case JSONObject.Type.OBJECT: 
              for(int i = 0; i < obj.list.Count; i++){ 
					 string key = (string)obj.keys[i]; 
					 JSONObject j = (JSONObject)obj.list[i]; 
					 	KeyArr.Add(key);
              		accessData(j); 
          } 
          break; 
          case JSONObject.Type.ARRAY: 
              foreach(JSONObject j in obj.list){ 
              accessData(j); 
          } 
          break; 
          case JSONObject.Type.STRING: 
              ValueArr.Add(int.Parse(obj.str));
          break; 
          case JSONObject.Type.NUMBER: 
              ValueArr.Add((int)obj.n);
          break; 
          case JSONObject.Type.BOOL: 
          break; 
          case JSONObject.Type.NULL: 
          break; 

     } 
 } 
}
