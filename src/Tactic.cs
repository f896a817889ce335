/*
 * Holds the player's level for each tactic type, keyed by TacticsType, each level wrapped in a
 * CSecureVar and starting at 1. Init and Update both copy levels from JSON keys named after the
 * enum values, and a key that is absent keeps the current level. TacticLevelUp posts a level-up
 * request and hands the HTTP status and response to an optional callback; it does not change
 * tacticLevels itself.
 */
using UnityEngine;
using System.Collections.Generic;
using SGuard;

public class Tactic : Entity 
{
    public Dictionary<TacticsObjectData.TacticsType, CSecureVar<int>> tacticLevels = new Dictionary<TacticsObjectData.TacticsType, CSecureVar<int>>();

	public Tactic(JSONObject data = null) : base(null)
	{
        for (int i = 0; i < (int)TacticsObjectData.TacticsType.OutOfIndex; i++)
        {
            // Every type from 0 up to OutOfIndex − 1 gets an entry, so GetTacticLevel finds each
            // of them; passing OutOfIndex throws KeyNotFoundException.
            tacticLevels.Add((TacticsObjectData.TacticsType)i, new CSecureVar<int>(1));
        }

        if (data != null)
        {
            Init(data);
        }
	}

	#region Selecter
    public int GetTacticLevel(TacticsObjectData.TacticsType type)
	{
		return tacticLevels[type].Get();
	}
	#endregion
	
    public override void Init(JSONObject data)
    {
        // "" + i turns the enum value into its name, so energyCharge is read from the key
        // "energyCharge".
        for (TacticsObjectData.TacticsType i = TacticsObjectData.TacticsType.energyCharge; (int)i < (int)TacticsObjectData.TacticsType.OutOfIndex; i++)
        {
            if (data.Get("" + i) != null)
            {
                tacticLevels[i].Set(data.GetInt("" + i));
            }
        }
    }

    public override void Update(JSONObject data)
    {
        for (TacticsObjectData.TacticsType i = TacticsObjectData.TacticsType.energyCharge; (int)i < (int)TacticsObjectData.TacticsType.OutOfIndex; i++)
        {
            if (data.Get("" + i) != null)
            {
                tacticLevels[i].Set(data.GetInt("" + i));
            }
        }
    }

	//tactic

	public static void TacticLevelUp(TacticsObjectData.TacticsType type, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		// Asks the server to include the user's id, userTactic and wealth in the response.
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "userTactic", "wealth" }, null));

		string url = Config.URL_TACTIC_UP;

		Dictionary<string, object> dic = new Dictionary<string, object>();
		// The tactic is sent by its enum name, not its number.
		dic.Add("tactic", type.ToString());
		dic.Add("entities", entities);

		JSON.post(url, dic, delegate(HttpManager.HttpStatus httpStatus, JSONObject data)
		{
			if(callBack != null)
			{
				callBack(httpStatus,data);
			}
		}, Aes.Type.Default, true);
	}
}
