/*
 * A ScriptableObject asset that stores account entries, each a code plus a positional string
 * array, and returns the entry whose code matches accountName.
 */
using UnityEngine;
using System.Linq;

public class AccountBase : ScriptableObject
{
    public string unityId;
    public string accountName = "LanreNor";
    public string urlAppMarket = "ссылка на аппу";

    ///Акаунты
    public Accounts[] accounts = {
        new Accounts("LanreNor",new string[]
        {
          "com.lanrenor.*", //0 – package name
          "LanreNor", //1 --аккаунт на гугле
          "#lanrenor", //2 --соцсетки
          "white", //3 --цвет физоперфоманса
          "none" //4 --прайвит налоги
        })
    };

    [System.Serializable]
    public class Accounts
    {
        public Accounts(string code,string[] value)
        {
            this.code = code;
            this.value = value;
        }
        public string code;
        public string[] value;
    }

    /// <summary>
    /// Scans for an entry whose code equals accountName and returns the first match; with no match
    /// it logs an error and falls back to accounts[0].
    /// </summary>
    public AccountBase.Accounts GetAccounts()
    {
        if (accounts.Any(x => x.code == accountName))
        {
            return accounts.FirstOrDefault(x => x.code == accountName);
        }
        else
        {
            Debug.LogError("Не заданн аккаунт");
            return accounts[0];
        }
    }
}
