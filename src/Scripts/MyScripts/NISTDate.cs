using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;

public class NISTDate : MonoBehaviour
{
    // Серверы игры ntp1..ntp5.stratum2.ru здесь не вызываются: SURVIVAL_NTP_SERVER (host[:port], через запятую), иначе сервер этой машины
    private static String[] servers { get { return (Environment.GetEnvironmentVariable("SURVIVAL_NTP_SERVER") ?? "127.0.0.1").Split(','); } }
    /// <summary>
    /// This is the NTP epoch and also the failure result; IsNetworkTime compares against it.
    /// </summary>
    public static DateTime UTC_TIME = new DateTime(1900,1,1, 0, 0, 0, DateTimeKind.Utc);

    [ContextMenu("PrintTime")]
    public void PrintTime(){
        DateTime date = NISTDate.GetNetworkTime();
        bool isNetworkTime = NISTDate.IsNetworkTime(date);
        Debug.Log("NetworkTime " + isNetworkTime + " " + date.ToString()); 
    }

    public static DateTime GetNetworkTime() 
    {
        // Servers are tried in order, and the first one that does not fail wins.
        for (int i = 0; i < servers.Length; i++) {
            string server = servers[i];
            // Each attempt can block on DNS and on a receive of up to 3 seconds.
            DateTime currentDate = GetNetworkTimeFromServer(servers[i]);
            Debug.Log(server + " " + currentDate.ToString());
            if(currentDate != UTC_TIME){
                return currentDate;
            }
        }
        return UTC_TIME;
    }
    public static DateTime GetNetworkTimeFromServer(string ntpServer) 
    {
        // NTP message size - 16 bytes of the digest (RFC 2030)
        Socket socket = null;
        try {
            // Request and reply share this 48-byte buffer.
            var ntpData = new byte[48];

            //Setting the Leap Indicator, Version Number and Mode values
            ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

            // A ":port" suffix overrides the default port; a non-numeric port throws and counts as
            // a failure.
            string[] hostPort = ntpServer.Trim().Split(':');
            var addresses = Dns.GetHostEntry(hostPort[0]).AddressList;

            //The UDP port number assigned to NTP is 123
            var ipEndPoint = new IPEndPoint(addresses[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 123);
            //NTP uses UDP

            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // On UDP, Connect only fixes the peer address; no packets are exchanged.
            socket.Connect(ipEndPoint);

            //Stops code hang if NTP is blocked
            socket.ReceiveTimeout = 3000;

            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();

            //Offset to get to the "Transmit Timestamp" field (time at which the reply 
            //departed the server for the client, in 64-bit timestamp format."
            const byte serverReplyTime = 40;

            //Get the seconds part
            ulong intPart = BitConverter.ToUInt32(ntpData, serverReplyTime);

            //Get the seconds fraction
            ulong fractPart = BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

            //Convert From big-endian to little-endian
            intPart = SwapEndianness(intPart);
            fractPart = SwapEndianness(fractPart);

            // The fraction is in units of 2^-32 seconds. For example, fractPart 0x80000000 adds
            // 500 ms; intPart stays below 2^32, so times 1000 fits in ulong.
            var  milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

            //**UTC** time
            var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

            return networkDateTime;
        }catch{
            if (socket != null) socket.Close();
            return UTC_TIME;
        }
    }
    /// <summary>
    /// Reverses the four low bytes, e.g. 0x11223344 becomes 0x44332211. Bits above 32 are dropped.
    /// This matches big-endian wire order only because BitConverter read the bytes in host order on
    /// a little-endian host.
    /// </summary>
    static uint SwapEndianness(ulong x)
    {
        return (uint) (((x & 0x000000ff) << 24) +
                       ((x & 0x0000ff00) << 8) +
                       ((x & 0x00ff0000) >> 8) +
                       ((x & 0xff000000) >> 24));
    }
    public static bool IsNetworkTime(DateTime data)
    {
        return (data != UTC_TIME);
    }
}
