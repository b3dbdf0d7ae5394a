/// <summary>How a match is played: against AI alone, or against AI shown as users.</summary>
public enum GameMode { PVPAI, PVPUserAI }
