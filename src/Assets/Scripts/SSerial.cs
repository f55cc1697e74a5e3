/*
 * Holds one SerialPort with public fields for its id, names, flags, baud rate, parity, data bits
 * and stop bits; no methods.
 */
using System.IO.Ports;

public class SSerial
{
    public int nId;
    public bool bClosing;					// 포트 닫는 동안 대기용 bool변수 설정
    
    public int nCheckPort;
    public string strPortName;
    public string strRePortName;

    public SerialPort serialPort;
    public int baudRate;
    public Parity parity;
    public int dataBits;
    public StopBits stopBits;
}
