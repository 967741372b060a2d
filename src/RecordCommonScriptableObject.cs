/*
 * Base record asset holding a song's identity, materials, sprites, Koreography tracks, color and
 * hit chance. The rare, epic and legendary record types derive from it and reset its rarity in
 * their constructors.
 */
using System.Collections.Generic;
using SonicBloom.Koreo;
using UnityEngine;

[CreateAssetMenu(menuName = "Record/Common", fileName = "RecordCommon_ArtistTitle")]
public class RecordCommonScriptableObject : ScriptableObject
{
    public int RecordID;
    public string Artist;
    public string SongName;

    /// <summary>
    /// Because this field is not serialized, its value comes from the initializer or a subclass
    /// constructor each time an instance is built, and never from saved asset data.
    /// </summary>
    [System.NonSerialized] public Constants.RecordRarity RecordRarity = Constants.RecordRarity.Common;
    public Constants.RecordTypes RecordType;
    public Sprite RecordTypeSprite;

    public Material RecordLabelMaterial;
    public Material VinylMaterial;

    public List<Koreography> Song;

    [Space]
    public Sprite RecordSprite;

    [Header("Insights Specific")]
    public Sprite ImpactSprite;
    public Sprite AffectedSprite;
    
    [Header("Record Colors")]
    public Constants.RecordAndDancerColors RecordAndDancerColor;

    /// <summary>
    /// The range keeps the editor slider between 0 and 100, and the default is the maximum.
    /// </summary>
    [Header("Record Stats")] [Range(0, 100)]
    public int TemptationHit = 100;
}
