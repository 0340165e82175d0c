/*
 * Holds one ranking row, which RankingManager stores as JSON in PlayerPrefs.
 */
using System;

[Serializable]
public class RankData
{
    public int order;
    public int score;
    public int grade;
    public string time;
    public string regtime;
}
