namespace Daltedor.Core.Journal;

/// <summary>Composite output of <see cref="IJournalService.Build(JournalModel, string?)"/>: both renderings.</summary>
public sealed record JournalResult(string Text, byte[] Pdf);
