/*
 * Holds log messages in memory in one lazily created instance. AddLog appends a message, and
 * AddLogFormat runs string.Format first.
 */
using System.Collections.Generic;

// Keeps the Simulator's AI log.
public class AILogger
{
    private static AILogger m_Instance;

    public static AILogger Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new AILogger();
            }
            return m_Instance;
        }
    }

    private List<string> m_Logs = new List<string>();

    public void AddLog(string message)
    {
        m_Logs.Add(message);
    }

    public void AddLogFormat(string format, params object[] args)
    {
        // string.Format throws FormatException when the format refers to more arguments than it is
        // given.
        m_Logs.Add(string.Format(format, args));
    }
}
