/*
 * Handles tournament summaries: it tells a summary file by its name, tests text, parses a list of
 * lines, and extracts a date. ParseDateTime returns DateTime?, so the date may be absent.
 */
using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.ParseAndProcess
{
    public interface ITournamentSummaryParser
    {
        bool IsTournamentSummary(string fileName);
        bool CanParse(string text);
        TournamentSummaryParseData Parse(List<string> strokes);
        DateTime? ParseDateTime(string summaryText);
    }
}
