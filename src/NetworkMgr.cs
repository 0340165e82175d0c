/*
 * Every 0.1 seconds, packs the world position and rotation of each listed transform, plus one flag
 * byte per hand, into a byte array and passes it to the VRSceneManager's GameSync. Start finds
 * that manager first, then starts the sync coroutine, which calls GetBytes on each tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;
public class NetworkMgr : MonoBehaviour
{
    private enum Hands { Left, Right }

    /// <summary>
    /// Three 4-byte floats (x, y, z).
    /// </summary>
    private const int posSize = 12;
    /// <summary>
    /// Four 4-byte floats, the quaternion's x, y, z and w.
    /// </summary>
    private const int rotSize = 16;
    [SerializeField]
    private Transform[] trans;
    private VRSceneManager networkMgr;

    public Hand[] arrHands;

    void Start()
    {
        // This must succeed before the coroutine's first pass, which uses networkMgr at once.
        networkMgr = GameObject.Find("Player_Canvas/UI").GetComponent<VRSceneManager>();
        StartCoroutine(syncSetting());
    }

    IEnumerator syncSetting()
    {
        // The body runs once before activeSelf is checked, so one packet is always sent.
        do
        {
            networkMgr.GameSync(GetBytes(trans));
            yield return new WaitForSeconds(0.1f);
        } while (gameObject.activeSelf);

    }
    byte[] GetBytes(Transform[] trans)
    {
        int index = 0;
        // Each transform takes 28 bytes and two flag bytes follow; for example, 2 transforms give
        // 2*28+2 = 58 bytes.
        byte[] bytes = new byte[trans.Length * (posSize + rotSize) + 2];
        byte[] tempArr = null;
        for (int i = 0; i < trans.Length; i++)
        {
            // BitConverter writes in the machine's byte order, so the receiver must read with the
            // same order.
            tempArr = System.BitConverter.GetBytes(trans[i].position.x);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;
            tempArr = System.BitConverter.GetBytes(trans[i].position.y);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;
            tempArr = System.BitConverter.GetBytes(trans[i].position.z);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;

            tempArr = System.BitConverter.GetBytes(trans[i].rotation.x);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;
            tempArr = System.BitConverter.GetBytes(trans[i].rotation.y);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;
            tempArr = System.BitConverter.GetBytes(trans[i].rotation.z);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;
            tempArr = System.BitConverter.GetBytes(trans[i].rotation.w);
            System.Buffer.BlockCopy(tempArr, 0, bytes, index, 4);
            index += 4;
        }

        // The first flag byte is 1 when the left hand reports a grab type other than None.
        GrabTypes grab = arrHands[(int)Hands.Left].GetGrabStarting(GrabTypes.None);
        if (grab != GrabTypes.None)
        {
            bytes[index] = 1;
        }
        else
        {
            bytes[index] = 0;
        }
        ++index;

        // This fills the final byte, so index is not advanced afterwards.
        grab = arrHands[(int)Hands.Right].GetButton();
        if (grab != GrabTypes.None)
        {
            bytes[index] = 1;
        }
        else
        {
            bytes[index] = 0;
        }

        return bytes;
    }
    public void Debug_Print(object obj)
    {
        Debug.Log("obj : " + obj);
    }
    void GetSerialize()
    {
    }
    void LateUpdate()
    {
    }
}
