/*
 * Builds the byte packets sent between client and server. Every builder writes the same 8-byte
 * header: the total packet length as an int at offset 0, then the PacketType code at offset 4,
 * both through intToBytes in little-endian order. Payload fields follow at fixed offsets, and
 * variable-length text or data is sized into the length field. Request builders use REQ_ codes and
 * response builders use RES_ codes. A reader can use the first int to check that it holds a whole
 * packet.
 */
using UnityEngine;
using System.Text;
using System;

public static class PacketUtil {
	/// <summary>
	/// 16 bytes: the header, then the sender's DateTime.Now.Ticks as an 8-byte little-endian long
	/// at offset 8, which the receiver of the reply subtracts from its own clock.
	/// </summary>
	public static byte[] makeRequestPing() {
		int bufsize = 16;
		byte[] buffer = new byte[bufsize];
		intToBytes(buffer, 0, bufsize);
		intToBytes(buffer, 4, (int)PacketType.REQ_PING);
		longToBytes(buffer, 8, DateTime.Now.Ticks);
		return buffer;
	}

    public static byte[] makeRequestUser(string macAddr) {
        // Fixed size: the UTF-8 text starts at offset 8 and has 40 bytes of room. Shorter text
        // leaves zero bytes after it; text that encodes to more than 40 bytes makes BlockCopy
        // throw.
        int bufsize = 48;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.REQ_USER);
        var bytes = Encoding.UTF8.GetBytes(macAddr);
        Buffer.BlockCopy(bytes, 0, buffer, 8, bytes.Length);
        return buffer;
    }

    /// <summary>
    /// Header only, with no payload.
    /// </summary>
    public static byte[] makeRequestReady() {
        int bufsize = 8;
        int offset = 0;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_READY);
        offset += 4;

        return buffer;
    }

    /// <summary>
    /// 12 bytes, with the game number at offset 8.
    /// </summary>
    public static byte[] makeRequestStart(int game) {
        int bufsize = 12;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.REQ_START);
        intToBytes(buffer, 8, game);

        return buffer;
    }

    public static byte[] makeRequestSync(byte[] data) {
        // The length counts the header plus the payload, so 100 bytes of data give 108; empty data
        // gives a bare 8-byte header.
        int bufSize = 8 + data.Length;
        int offset = 0;
        byte[] buffer = new byte[bufSize];

        intToBytes(buffer, offset, bufSize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_SYNC);
        offset += 4;
        Buffer.BlockCopy(data, 0, buffer, offset, data.Length);

        return buffer;
    }

    /// <summary>
    /// 16 bytes: step at offset 8, sceneTry at offset 12.
    /// </summary>
    public static byte[] makeRequestStatus(int step, int sceneTry) {
        int bufsize = 16;
        byte[] buffer = new byte[bufsize];

        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.REQ_STATUS);
        intToBytes(buffer, 8, step);
        intToBytes(buffer, 12, sceneTry);

        return buffer;
    }

    public static byte[] makeRequestEnd() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];

        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.REQ_END);

        return buffer;
    }

    public static byte[] makeRequestStop() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];

        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.REQ_STOP);

        return buffer;
    }

    public static byte[] makeRequestResultAction(int successCnt, int failCnt, bool state) {
        // 17 bytes, so the length is not a multiple of 4: two ints at offsets 8 and 12, then one
        // flag byte at 16 holding 1 for true and 0 for false.
        int bufsize = 17;
        byte[] buffer = new byte[bufsize];
        int offset = 0;

        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_RESULT_ACTION);
        offset += 4;
        intToBytes(buffer, offset, successCnt);
        offset += 4;
        intToBytes(buffer, offset, failCnt);
        offset += 4;
        buffer[offset] = (byte)(state == true ? 1 : 0);

        return buffer;
    }

    public static byte[] makeRequestHandGrip(string objname, int hand) {
        Byte[] bytes = Encoding.UTF8.GetBytes(objname);
        // Layout is header, hand at 8, name byte count at 12, name bytes from 16. For example, a
        // 3-byte name gives bufsize 19 and a count of 3, which lets the receiver find where the
        // name ends.
        int bufsize = 16 + bytes.Length;
        byte[] buffer = new byte[bufsize];
        int offset = 0;

        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_HANDGRIP);
        offset += 4;
        intToBytes(buffer, offset, hand);
        offset += 4;
        intToBytes(buffer, offset, bytes.Length);
        offset += 4;
        Buffer.BlockCopy(bytes, 0, buffer, 16, bytes.Length);

        return buffer;
    }

    public static byte[] makeRequestHandRelease(int hand, Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity) {
        // 64 bytes: the 12-byte header-plus-hand, then 13 floats (3 position, 4 rotation, 3
        // velocity, 3 angular velocity), each 4 bytes.
        int bufsize = 12 + 4*3 + 4*4 + 4*3 + 4*3;
        byte[] buffer = new byte[bufsize];
        int offset = 0;

        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_HANDRELEASE);
        offset += 4;
        intToBytes(buffer, offset, hand);
        offset += 4;
        // position
        var bytes = BitConverter.GetBytes(position.x);
        // The floats are copied to literal offsets starting at 12, where offset stands after the
        // hand field. BitConverter uses the machine's byte order, whereas intToBytes always writes
        // little-endian; the two match on little-endian hosts.
        Buffer.BlockCopy(bytes, 0, buffer, 12, 4);
        bytes = BitConverter.GetBytes(position.y);
        Buffer.BlockCopy(bytes, 0, buffer, 16, 4);
        bytes = BitConverter.GetBytes(position.z);
        Buffer.BlockCopy(bytes, 0, buffer, 20, 4);
        // rotation
        bytes = BitConverter.GetBytes(rotation.x);
        // The quaternion's four components go in x, y, z, w order at offsets 24 to 36.
        Buffer.BlockCopy(bytes, 0, buffer, 24, 4);
        bytes = BitConverter.GetBytes(rotation.y);
        Buffer.BlockCopy(bytes, 0, buffer, 28, 4);
        bytes = BitConverter.GetBytes(rotation.z);
        Buffer.BlockCopy(bytes, 0, buffer, 32, 4);
        bytes = BitConverter.GetBytes(rotation.w);
        Buffer.BlockCopy(bytes, 0, buffer, 36, 4);
        // velocity
        bytes = BitConverter.GetBytes(velocity.x);
        // Velocity occupies offsets 40 to 51.
        Buffer.BlockCopy(bytes, 0, buffer, 40, 4);
        bytes = BitConverter.GetBytes(velocity.y);
        Buffer.BlockCopy(bytes, 0, buffer, 44, 4);
        bytes = BitConverter.GetBytes(velocity.z);
        Buffer.BlockCopy(bytes, 0, buffer, 48, 4);
        // angularVelocity
        bytes = BitConverter.GetBytes(angularVelocity.x);
        // Angular velocity occupies offsets 52 to 63, so the last float ends exactly at bufsize
        // 64.
        Buffer.BlockCopy(bytes, 0, buffer, 52, 4);
        bytes = BitConverter.GetBytes(angularVelocity.y);
        Buffer.BlockCopy(bytes, 0, buffer, 56, 4);
        bytes = BitConverter.GetBytes(angularVelocity.z);
        Buffer.BlockCopy(bytes, 0, buffer, 60, 4);
        
        return buffer;
    }

    public static byte[] makeRequestDivide(int objid) {
        // 12 bytes, with the object id at offset 8.
        int bufsize = 12;
        byte[] buffer = new byte[bufsize];
        int offset = 0;

        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_DIVIDE);
        offset += 4;
        intToBytes(buffer, offset, objid);
        offset += 4;

        return buffer;
    }

    public static byte[] makeRequestSwitch(int objid, int on) {
        // 16 bytes: object id at 8, then the on value as a full int at 12.
        int bufsize = 16;
        byte[] buffer = new byte[bufsize];
        int offset = 0;

        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_SWITCH);
        offset += 4;
        intToBytes(buffer, offset, objid);
        offset += 4;
        intToBytes(buffer, offset, on);
        offset += 4;

        return buffer;
    }

    public static byte[] makeRequestReStart(int successCnt, int failCnt) {
        // Same layout as the status request, but with the success count at 8, the fail count at 12
        // and a different type code.
        int bufsize = 16;
        int offset = 0;
        byte[] buffer = new byte[bufsize];

        intToBytes(buffer, offset, bufsize);
        offset += 4;
        intToBytes(buffer, offset, (int)PacketType.REQ_RESTART);
        offset += 4;
        intToBytes(buffer, offset, successCnt);
        offset += 4;
        intToBytes(buffer, offset, failCnt);
        offset += 4;

        return buffer;
    }

    /// <summary>
    /// Same layout as the ping request; it stamps the responder's own current ticks and does not
    /// copy the request's value.
    /// </summary>
    public static byte[] makeResponsePing() {
		int bufsize = 16;
		byte[] buffer = new byte[bufsize];
		intToBytes(buffer, 0, bufsize);
		intToBytes(buffer, 4, (int)PacketType.RES_PING);
		longToBytes(buffer, 8, DateTime.Now.Ticks);
		return buffer;
	}

    /// <summary>
    /// This response and the other 8-byte responses below carry only the header and differ only in
    /// their type code.
    /// </summary>
    public static byte[] makeResponseUser() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_USER);
        return buffer;
    }

    public static byte[] makeResponseReady() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_READY);
        return buffer;
    }

    /// <summary>
    /// 12 bytes, with the scene number at offset 8; OnReceiveResStart reads it back only when at
    /// least 12 bytes arrive.
    /// </summary>
    public static byte[] makeResponseStart(int sceneNo) {
        int bufsize = 12;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_START);
        intToBytes(buffer, 8, sceneNo);

        return buffer;
    }

    public static byte[] makeResponseStatus() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_STATUS);
        return buffer;
    }

    public static byte[] makeResponseEnd() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_END);
        return buffer;
    }

    public static byte[] makeResponseStop() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_STOP);
        return buffer;
    }

    public static byte[] makeResponseNext() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_NEXT);
        return buffer;
    }

    /// <summary>
    /// Sends whatever VRConfig.playmode holds at the moment of the call.
    /// </summary>
    public static byte[] makeResponsePlaymode() {
        int bufsize = 12;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_PLAYMODE);
        intToBytes(buffer, 8, VRConfig.playmode);

        return buffer;
    }

    public static byte[] makeResponseReStart() {
        int bufsize = 8;
        byte[] buffer = new byte[bufsize];
        intToBytes(buffer, 0, bufsize);
        intToBytes(buffer, 4, (int)PacketType.RES_RESTART);
        return buffer;
    }


    /// <summary>
    /// Writes the least significant byte first on every host, so 16 becomes 10 00 00 00 and -1
    /// becomes FF FF FF FF. The masking keeps only the low 8 bits after each shift. offset + 3 must
    /// lie inside the buffer, or the write throws.
    /// </summary>
    public static void intToBytes(byte[] buffer, int offset, int value) {
        buffer[offset + 3] = (byte)((value >> 24) & 0xFF);
        buffer[offset + 2] = (byte)((value >> 16) & 0xFF);
        buffer[offset + 1] = (byte)((value >> 8) & 0xFF);
        buffer[offset + 0] = (byte)(value & 0xFF);
    }

    /// <summary>
    /// Same little-endian scheme over 8 bytes; the ping builders use it for the 64-bit tick count.
    /// </summary>
    public static void longToBytes(byte[] buffer, int offset, long value) {
        buffer[offset + 7] = (byte)((value >> 56) & 0xFF);
        buffer[offset + 6] = (byte)((value >> 48) & 0xFF);
        buffer[offset + 5] = (byte)((value >> 40) & 0xFF);
        buffer[offset + 4] = (byte)((value >> 32) & 0xFF);
        buffer[offset + 3] = (byte)((value >> 24) & 0xFF);
        buffer[offset + 2] = (byte)((value >> 16) & 0xFF);
        buffer[offset + 1] = (byte)((value >> 8) & 0xFF);
        buffer[offset + 0] = (byte)((value) & 0xFF);
    }
}
