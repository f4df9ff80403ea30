/*
 * Connection settings for a server. protobuf-net serializes only Host, User, Port and Password, so
 * the timeout and pool fields keep their defaults after deserializing.
 */
using System;
using ProtoBuf;

namespace Common
{
  [Serializable, ProtoContract]
  public class ServerConnection : IEquatable<ServerConnection>
  {
    [ProtoMember(1)]
    public string Host;
    [ProtoMember(2)]
    public string User;
    [ProtoMember(3)]
    public int Port;
    [ProtoMember(4)]
    public string Password;

    public string Timeout = "15";
    public string CommandTimeout = "300";
    public int PoolSize = 100;

    #region IEquatable Methods

    public bool Equals(ServerConnection other)
    {
      if (other == null)
      {
        return false;
      }
      // Equality ignores Timeout, CommandTimeout and PoolSize.
      return (other.Host == Host && other.User == User && other.Port == Port && other.Password == Password);
    }

    public override string ToString()
    {
      // Builds a semicolon-separated key=value connection string; the verbatim literal keeps the
      // line breaks and indentation between the pairs.
      return string.Format(@"
                User ID={0};
                Password={1};
                Host={2};
                Port={3};
                Timeout={4};
                CommandTimeout={5};
                MaxPoolSize={6};", User, Password, Host, Port, Timeout, CommandTimeout, PoolSize);
    }
    #endregion
  }
}
