/*
 * Defines protobuf-serializable records for parsed tournament summaries: tournament-level fields
 * plus a list of per-player results. TournamentSummarySaveData pairs that parsed data with the raw
 * summary text. The ProtoMember numbers, not member order, define the wire format, so existing
 * numbers must stay stable for stored data to keep reading back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.ParseAndProcess.Entities
{
  [ProtoContract]
  public class TournamentSummaryParseData
  {
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [ProtoMember(1)]
    public long TournamentId { get; set; }

    [ProtoMember(2)]
    public Rooms Room { get; set; }
    [ProtoMember(3)]
    public double BuyIn { get; set; }
    [ProtoMember(4)]
    public double Rake { get; set; }
    [ProtoMember(5)]
    public Poker.Currencies Currency { get; set; }
    [ProtoMember(6)]
    public int TotalPlayers { get; set; }
    [ProtoMember(7)]
    public DateTime? StartDate { get; set; }
    [ProtoMember(9)]
    public List<PlayerTournamentSummaryParseData> PlayerDatas = new List<PlayerTournamentSummaryParseData>();
    [ProtoMember(10)]
    public bool IsImportedFromPT4 = false;

    [ProtoMember(11)]
    public bool IsSatellite { get; set; }
    [ProtoMember(12)]
    public string UniqueTournamentName;

    /// <summary>
    /// Total entry cost, computed and not serialized because it has no ProtoMember tag; for
    /// example, BuyIn 10 and Rake 1 give 11.
    /// </summary>
    public double BuyInWithRake => BuyIn + Rake;
  }

  [ProtoContract]
  public class PlayerTournamentSummaryParseData
  {
    [ProtoMember(1)]
    public string Nickname { get; set; }
    [ProtoMember(2)]
    public int Place { get; set; }
    [ProtoMember(3)]
    public double Prize { get; set; }
    /// <summary>
    /// IsRequired makes protobuf-net write this value even when it is zero, which would otherwise
    /// be omitted as the default.
    /// </summary>
    [ProtoMember(4, IsRequired = true)]
    public int EntriesCount { get; set; }
    [ProtoMember(5)]
    public bool IsHero { get; set; }
    [ProtoMember(6)]
    public bool IsSatelliteWinner { get; set; }
  }

  /// <summary>
  /// Marked obsolete and has no protobuf attributes, so it is not part of the serialized contract.
  /// </summary>
  [Obsolete]
  public class TournamentSummaryLightParseData
  {
    public long TournamentId { get; set; }
    public Rooms Room { get; set; }
    public DateTime? DateStarted { get; set; }
    public string SummaryText { get; set; }
  }

  /// <summary>
  /// Not a ProtoContract; it only bundles parsed data with the text it came from.
  /// </summary>
  public class TournamentSummarySaveData
  {
    /// <summary>
    /// Stores both arguments as given, with no null or consistency checks.
    /// </summary>
    public TournamentSummarySaveData(TournamentSummaryParseData parseData, string summaryText)
    {
      ParseData = parseData;
      SummaryText = summaryText;
    }

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public TournamentSummaryParseData ParseData;

    public string SummaryText;
  }
}
