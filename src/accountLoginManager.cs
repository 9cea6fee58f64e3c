/*
 * Loads account records from the server at start, then runs a two-step login when the accept
 * button is pressed. Both coroutines build their request URLs from accountServer. StartLoad splits
 * the reply on ';', logs the "Name:" field of the first record and switches the menu to tab 4.
 * AttemptLogin first posts the username, and only if the reply is not "notfound" does it post the
 * username and password, switching to tab 3 on "correct".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class accountLoginManager: MonoBehaviour
{
    public InputField user;
    public InputField pass;
    public Text info;
    public string[] items;
    public string accountServer = "https://game-accounts.example/";

    void Start() {
        StartCoroutine(StartLoad());
    }

    IEnumerator StartLoad(){
        WWW info = new WWW(accountServer + "accountData.php");
        yield return info;
        string data = info.text;

        print(data);
        items = data.Split(';');
        print(GetDataValue(items[0], "Name:"));
        FindObjectOfType<menuTabManager>().ChangeTab(4);
    }

    /// <summary>
    /// Returns the text after the first occurrence of index, up to the next '|', or to the end if
    /// there is none; for example, "Name:Bob|Age:3" with "Name:" gives "Bob".
    /// </summary>
    string GetDataValue(string data, string index){
        string value = data.Substring(data.IndexOf(index)+index.Length);
        if(value.Contains("|")) value = value.Remove(value.IndexOf("|"));
        return value;
    }

    public void Acceptbutton(){
        StartCoroutine(AttemptLogin());
    }

    IEnumerator AttemptLogin(){
        // An empty username ends the coroutine before any request is sent.
        if(user.text == "") yield break;
        WWWForm form = new WWWForm();
        form.AddField("usernamePost",user.text);

        WWW itemsData = new WWW(accountServer + "findUser.php", form);
        yield return itemsData;
        Debug.Log(itemsData.text);

        // This is an exact text match, so any other reply, including an error page, takes the
        // found branch.
        if(itemsData.text == "notfound"){
            Debug.Log("NOT FOUND!");
        }else{
            Debug.Log("FOUND!");
            WWWForm formPass = new WWWForm();
            formPass.AddField("usernamePost",user.text);
            formPass.AddField("passwordPost",pass.text);
            WWW password = new WWW(accountServer + "findPass.php", formPass);
            yield return password;
            if(password.text == "correct"){
                Debug.Log("correctPassword!");
                FindObjectOfType<menuTabManager>().ChangeTab(3);
            }else{
                Debug.Log("incorrectPassword!");
            }
        }
    }
}
