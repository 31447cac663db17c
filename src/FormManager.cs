using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The start of the program: the scene object "FormManager" opens the title form and keeps the
/// stack of forms. The top form gets the messages; every form on the stack is updated.
/// </summary>
public class FormManager : MonoBehaviour
{
    #region Singleton
    static FormManager m_instance = null;

    /// <summary>
    /// Found by the GameObject name "FormManager" on first use, as ResourceManager is.
    /// </summary>
    public static FormManager GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = GameObject.Find("FormManager").GetComponent<FormManager>();
        }
        return m_instance;
    }
    #endregion // Singleton

    List<IBaseForm> m_lstForm = new List<IBaseForm>();
    /// <summary>
    /// Forms that take no message from HandleMessage, such as a form fading out.
    /// </summary>
    List<IBaseForm> m_lstMessageBlockedForm = new List<IBaseForm>();

    public int stackCount
    {
        get { return m_lstForm.Count; }
    }

    void Start()
    {
        PushFormBack(Instantiate<TitleForm>(ResourceManager.GetInstance().m_titleForm));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleMessage(GameMsg.Create(MsgID.System_OnKeyBack));
        }

        // A copy, since a form may push or pop forms while it is updated.
        List<IBaseForm> lstForm = new List<IBaseForm>(m_lstForm);
        for (int i = 0; i < lstForm.Count; i++)
        {
            if (m_lstForm.Contains(lstForm[i]))
            {
                lstForm[i].GameUpdate(Time.deltaTime);
            }
        }
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause == false)
        {
            HandleMessage(GameMsg.Create(MsgID.System_ResumeApplication));
        }
    }

    public IBaseForm GetTopForm()
    {
        return (m_lstForm.Count > 0) ? m_lstForm[m_lstForm.Count - 1] : null;
    }

    /// <summary>
    /// Puts the form on top of the stack, under this object; the old top goes to the background.
    /// </summary>
    public void PushFormBack(IBaseForm form)
    {
        IBaseForm prevTop = GetTopForm();
        m_lstForm.Add(form);
        ((MonoBehaviour)form).transform.SetParent(transform);
        if (prevTop != null)
        {
            prevTop.HandleMessage(GameMsg.Create(MsgID.GameMsg_FormEnterBackground));
        }
    }

    /// <summary>
    /// Removes and destroys the form. If it was on top, the form now on top gets retMsg (unless
    /// None) and then GameMsg_FormEnterForeground.
    /// </summary>
    public void PopFormByObject(IBaseForm form, MsgID retMsg)
    {
        bool bTop = (GetTopForm() == form);
        m_lstForm.Remove(form);
        m_lstMessageBlockedForm.Remove(form);
        form.ClearResources();
        Destroy(((MonoBehaviour)form).gameObject);

        IBaseForm newTop = GetTopForm();
        if (bTop && newTop != null)
        {
            if (retMsg != MsgID.None)
            {
                newTop.HandleMessage(GameMsg.Create(retMsg));
            }
            newTop.HandleMessage(GameMsg.Create(MsgID.GameMsg_FormEnterForeground));
        }
    }

    public void HandleMessage(GameMsg msg)
    {
        IBaseForm top = GetTopForm();
        if (top != null && m_lstMessageBlockedForm.Contains(top) == false)
        {
            top.HandleMessage(msg);
        }
    }

    public void SetFormMessageAcceptable(IBaseForm form, bool bAcceptable)
    {
        m_lstMessageBlockedForm.Remove(form);
        if (bAcceptable == false)
        {
            m_lstMessageBlockedForm.Add(form);
        }
    }

    /// <summary>
    /// Gives the message to the form just beneath the given one.
    /// </summary>
    public void SendMessageToBehindForm(IBaseForm form, GameMsg msg)
    {
        int nIndex = m_lstForm.IndexOf(form);
        if (nIndex > 0)
        {
            m_lstForm[nIndex - 1].HandleMessage(msg);
        }
    }
}
