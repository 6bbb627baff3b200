using UnityEngine;

/// <summary>
/// Central lookup tables for level pieces: every per-material array is indexed by the enum's
/// integer value, and sprite arrays by the MaterialSize value.
/// </summary>
public class MaterialManager : MonoBehaviour {
	
	/// <summary>
	/// Enums of sizes the objects can be. *CIRCLE and *WEDGE Indicate that the 2x2 pieces are of shapes other than cubes.
	/// </summary>
	public enum MaterialSize{
		/// <summary>
		/// These values index the sprite arrays, so reordering or inserting entries changes which
		/// sprite every piece gets.
		/// </summary>
		TWO_X_ONE,
        FOUR_X_ONE,
        TWO_X_TWO,
        TWO_X_TWO_WEDGE,
        TWO_X_TWO_CIRCLE,
        EIGHT_X_ONE,
        ONE_X_ONE
    }

	/// <summary>
	/// Types of materials that can be used.
	/// </summary>
	public enum MaterialType{
		/// <summary>
		/// Used as the index into the mass, score and damage-modifier arrays, so those arrays need
		/// an entry per value in this order.
		/// </summary>
		GLASS,
		METAL
	}
    #region Public Variables

	//Material Related Items
	public float[] MaterialBaseMasses;
    public int[] MaterialBaseScore;
    public GameObject MaterialScoreGameObject;
    public Sprite[] MaterialScoreIndicators;
	public float[] MaterialDamageModifiers;
	public Sprite[] GlassSprites;
	public Sprite[] DamagedGlassSprites;
    public Sprite[] FrozenGlassSprites;
    public Sprite[] WoodSprites;
	public Sprite[] DamagedWoodSprites;
    public Sprite[] FrozenWoodSprites;
    public AudioClip[] WoodSounds;
	public AudioClip[] GlassSounds;
    public AudioClip[] IceSounds;
    //FX Related items
    public ParticleSystem[] BreakingFX;
    public ParticleSystem[] FrozenBreakingFX;

    //The Physics Materials
    public PhysicsMaterial2D PhysicsMaterial;
    #endregion

    #region Public Methods
	[ExecuteInEditMode]
	/// <summary>
	/// Gets the sprite based on the requirements. If the material is healthy then it will ignore the frozen requirement.
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="type">Type to use for the sprite.</param>
	/// <param name="size">Size to use for the sprite.</param>
	/// <param name="healthy">Flag to retrieve the healthy sprite.</param>
	/// <param name="frozen">Flag to retreive the frozen sprite.</param>
	public Sprite GetSprite(MaterialType type, MaterialSize size, bool healthy, bool frozen)
	{
		Sprite spriteToReturn = null;
		if(healthy)
		{
			switch(type)
			{
                case MaterialType.GLASS:
                    spriteToReturn = GlassSprites[(int)size];
                    break;
                case MaterialType.METAL:
                    // METAL pieces use the arrays named for wood; the same pairing holds in every
                    // branch below and in GetAudioClip.
                    spriteToReturn = WoodSprites[((int)size)];
                    break;
            }
		}
		else
		{
			if(frozen)
			{
				switch(type)
				{
                    case MaterialType.GLASS:
                        spriteToReturn = FrozenGlassSprites[((int)size)];
                        break;
				    case MaterialType.METAL:
                        spriteToReturn = FrozenWoodSprites[((int)size)];					
					break;
				}
			}
			else
			{
				switch(type)
				{
					case MaterialType.GLASS: 
						spriteToReturn = DamagedGlassSprites[((int)size)];
					break;
					case MaterialType.METAL: 
						spriteToReturn = DamagedWoodSprites[((int)size)];					
					break;
				}
			}
	
		}	
		return spriteToReturn;
	}

	[ExecuteInEditMode]
	/// <summary>
	/// Gets the damage modifier of the Material Type. This is used to determine the damage it takes or contributes.
	/// </summary>
	/// <returns>The damage modifier for the object.</returns>
	/// <param name="type">Type.</param>
	public float GetDamageModifier(MaterialType type)
	{
        return MaterialDamageModifiers[(int)type];
    }

	/// <summary>
	/// Gets the material manager. Assumes only one exists in the system
	/// </summary>
	/// <returns>The material manager.</returns>
	[ExecuteInEditMode]
	public static MaterialManager GetMaterialManager()
	{
        // Finds whichever manager Unity returns first and returns null when none is in the scene;
        // it searches the scene on every call.
        return (MaterialManager)FindObjectOfType(typeof(MaterialManager));
	}

	[ExecuteInEditMode]
	/// <summary>
	/// Gets the mass that a particular object uses. In this case the game was developed using metric as the main measurement system.
	/// </summary>
	/// <returns>The mass of a specific object.</returns>
	/// <param name="type">Type of Material that will be checking.</param>
	/// <param name="size">Size of the object type being check.</param>
	public float GetMass(MaterialType type, MaterialSize size)
	{
        // Mass scales with block area, except the wedge, which counts as half its 2x2 square; e.g.
        // base 1.5 for an 8x1 piece gives 12.
        float retMass = MaterialBaseMasses[(int)type];
        switch (size)
        {
            case MaterialSize.FOUR_X_ONE:
                retMass *= 4;
                break;
            case MaterialSize.TWO_X_ONE:
                retMass *= 2;
                break;
            case MaterialSize.TWO_X_TWO:
                retMass *= 4;
                break;
            case MaterialSize.TWO_X_TWO_WEDGE:
                retMass *= 2;
                break;
            case MaterialSize.TWO_X_TWO_CIRCLE:
                retMass *= 4;
                break;
            case MaterialSize.EIGHT_X_ONE:
                retMass *= 8;
                break;
            case MaterialSize.ONE_X_ONE:
                retMass *= 1;
                break;
        }
        return retMass;
	}

    [ExecuteInEditMode]
    /// <summary>
    /// Gets the score of a particular object. This can be easily created using pairs of arrays like the rest are.
    /// </summary>
    /// <returns>The Score.</returns>
    /// <param name="type">Type of Material that will be checking.</param>
    /// <param name="size">Size of the object type being check.</param>
    public int GetScore(MaterialType type, MaterialSize size)
    {
        int retScore = MaterialBaseScore[(int)type];
        switch (size)
        {
            case MaterialSize.FOUR_X_ONE:
                retScore *= 4;
                break;
            case MaterialSize.TWO_X_ONE:
                retScore *= 2;
                break;
            case MaterialSize.TWO_X_TWO:
                retScore *= 4;
                break;
            case MaterialSize.TWO_X_TWO_WEDGE:
                retScore *= 2;
                break;
            case MaterialSize.TWO_X_TWO_CIRCLE:
                retScore *= 4;
                break;
            case MaterialSize.EIGHT_X_ONE:
                retScore *= 8;
                break;
            case MaterialSize.ONE_X_ONE:
                retScore *= 1;
                break;
        }
        return retScore;
    }

    [ExecuteInEditMode]
    /// <summary>
    /// Gets the destruct Image based on the score and the size of the object.
    /// </summary>
    /// <returns>The Destruct Image.</returns>
    /// <param name="type">Type of Material that will be checking.</param>
    /// <param name="size">Size of the object type being check.</param>
    public Sprite GetDestructSprite(MaterialType type, MaterialSize size)
    {
        int score = GetScore(type, size);
        int option = 0;
        // Scores are grouped into five indicator slots by upper bound; any score above 500 takes
        // the highest slot.
        if (score <= 100)
        {
            option = 0;
        }
        else if (score <= 200)
        {
            option = 1;
        }
        else if (score <= 400)
        {
            option = 2;
        }
        else if (score <= 500)
        {
            option = 3;
        }
        else
        {
            option = 4;
        }
        return MaterialScoreIndicators[option];
    }

    [ExecuteInEditMode]
    /// <summary>
    /// Gets the destruct text.
    /// </summary>
    /// <returns>The that will be displayed when the object is destroyed.</returns>
    public GameObject GetDestructText()
    {
        return MaterialScoreGameObject;
    }

    /// <summary>
    /// Gets the type for the instantiated physics material
    /// </summary>
    /// <returns>The physics material</returns>
    public PhysicsMaterial2D GetPhysicsMaterial()
    {
        return PhysicsMaterial;
    }

    [ExecuteInEditMode]
    /// <summary>
    /// Gets the break FX based on the type of material and whether or not it is frozen
    /// </summary>
    /// <returns>The breaking FX.</returns>
    /// <param name="type">Type.</param>
    /// <param name="frozen">If set to <c>true</c> frozen.</param>
    public PooledObject.ObjectType GetBreakingFX(MaterialType type, bool frozen)
    {
        // Only two material types exist, so the box effects in the final branch are never returned
        // by this method.
        if(type == MaterialType.GLASS)
        {
            if (frozen)
            {
                return PooledObject.ObjectType.GLASS_FROZEN_BREAK;
            }
            else
            {
                return PooledObject.ObjectType.GLASS_BREAK;
            }
        }
        else if (type == MaterialType.METAL)
        {
            if (frozen)
            {
                return PooledObject.ObjectType.METAL_FROZEN_BREAK;
            }
            else
            {
                return PooledObject.ObjectType.METAL_BREAK;
            }
        }
        else
        {
            if (frozen)
            {
                return PooledObject.ObjectType.BOX_FROZEN_BREAK;
            }
            else
            {
                return PooledObject.ObjectType.BOX_BREAK;
            }
        }
    }

    [ExecuteInEditMode]
    /// <summary>
    /// Gets the audio clip based on the type of material and the clip used.
    /// </summary>
    /// <returns>The original (not frozen) audiolip.</returns>
    /// <param name="type">Type. 0 is the impact sound. 1 is the break sound</param>
    /// <param name="clip">If set to <c>true</c> its the impact sound.</param>
    /// <param name="frozen">If set to <c>true</c> will return the frozen sound irregardless of clip.</param>
    public AudioClip GetAudioClip(MaterialType type, int clip, bool frozen)
    {
        if(frozen == true)
        {
            return IceSounds[0];
        }
        else
        {
            if(type == MaterialType.GLASS)
            {
                return GlassSounds[clip];
            }
            else if(type == MaterialType.METAL)
            {
                return WoodSounds[clip];
            }
        }
        return null;
    }

	/// <summary>
	/// Updates all the level objects. Used when origininal settings changed.
	/// </summary>
	[ExecuteInEditMode]
	public void UpdateAllLevelObjects()
	{
        // Reapplies material settings to every LevelObject in the scene, so changes to the tables
        // reach sprites, colliders, mass, sounds and score.
        LevelObject[] allObjects = FindObjectsOfType(typeof(LevelObject)) as LevelObject[];
        foreach(LevelObject i in allObjects)
        {
            i.UpdateMaterialSettings();
        }
	}
    #endregion
}
