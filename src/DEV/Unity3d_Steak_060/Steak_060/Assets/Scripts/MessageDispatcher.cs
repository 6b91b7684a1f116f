/*
 * Delivers Telegraph messages to entities found by id in EntityManager, either at once or after a
 * delay. Dispatch hands a delay of zero or less straight to the receiver's HandleMessage. A
 * positive delay is stamped with an absolute realtimeSinceStartup time and queued in mPriorityQ.
 * DispatchDelay, which MessageManager calls every frame, delivers each queued telegram whose time
 * has passed and removes it from the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageDispatcher
{
    private List<Telegraph> mPriorityQ = new List<Telegraph>();

    private static MessageDispatcher mInstance;

    public float mSendMessageImmediately;
    public int mSenderID;
    public int mNoAdditionalInfo;

    public MessageDispatcher()
    { }

    public static MessageDispatcher Instance()
    {
        if (mInstance == null)
            mInstance = new MessageDispatcher();
        return mInstance;
    }

    private void Discharge(BaseGameEntity pReveiver, Telegraph telegraph)
    {
        if (!pReveiver.HandleMessage(telegraph))
            Debug.Log("resolve error");
    }

    public void Dispatch(float pDelayTime, int pSender, int pReceiver, int pMessage, MonoBehaviour pBehaviour)
    {
        BaseGameEntity receiverEntity = EntityManager.Instance().GetEntityFromId(pReceiver);

        Telegraph telegraph = new Telegraph(pSender, pReceiver, pMessage, 0.0f, pBehaviour);
        if (pDelayTime <= 0.0f)
            this.Discharge(receiverEntity, telegraph);
        else
        {
            float currentTime = Time.realtimeSinceStartup;
            telegraph.dispatchTime = currentTime + pDelayTime;
            // do not add duplicate message 
            foreach (Telegraph t in this.mPriorityQ)
            {
                if (t.sender == pSender &&
                    t.receiver == pReceiver &&
                    t.message == pMessage)
                    return;
            }
            this.mPriorityQ.Add(telegraph);
        }
    }

    //  handle messages scheduled to arrive
    public void DispatchDelay()
    {
        float currentTime = Time.realtimeSinceStartup;
        for (int i = 0; i < mPriorityQ.Count; i++)
        {
            Telegraph telegraph = mPriorityQ[i];
            if (telegraph.dispatchTime < currentTime && telegraph.dispatchTime > 0)
            {
                // Removing the telegram before delivery and stepping i back stops the scan from
                // skipping the next telegram, which has shifted into slot i.
                mPriorityQ.RemoveAt(i);
                i--;
                BaseGameEntity receiverEntity = EntityManager.Instance().GetEntityFromId(telegraph.receiver);
                this.Discharge(receiverEntity, telegraph);
            }
        }
    }
}
