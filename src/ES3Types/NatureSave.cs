/*
 * Defines ES3 serializers for EnhancementSave and GameSaveData, and for arrays of each. Each
 * object type writes its fields as named properties and reads them back by matching names, in
 * whatever order the file holds them. It skips names it does not know and leaves unmatched fields
 * at the values the new object was constructed with. Each constructor stores itself in a static
 * Instance, and the array types take the element type's Instance at their own construction, so the
 * element type must be constructed first.
 */
using System.Collections.Generic;
using UnityEngine;


#region ES3_Types

namespace ES3Types
{
    /// <summary>
    /// The names listed here are the same strings that WriteObject and the switch in ReadObject
    /// use; renaming one means changing all three places, or saved values under the old name fall
    /// to the Skip branch.
    /// </summary>
    [ES3Properties(new[] { "EnhancementType", "SavedParams" })]
    public class ES3Type_EnhancementSave : ES3ObjectType
    {
        // Set by the constructor, and read from here by the array type; it stays null until an
        // instance is constructed.
        public static ES3Type Instance = null;

        public ES3Type_EnhancementSave() : base(typeof(EnhancementSave))
        {
            Instance = this;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (EnhancementSave)obj;

            writer.WriteProperty("EnhancementType", instance.EnhancementType, ES3Type_string.Instance);
            // No ES3Type is passed here, so this class does not fix the serializer for the object
            // array; the matching read likewise asks only for object[].
            writer.WriteProperty("SavedParams", instance.SavedParams);
        }

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (EnhancementSave)obj;
            // Each branch consumes the value of the current property, by reading it or by Skip,
            // before the loop moves on to the next stored name.
            foreach (string propertyName in reader.Properties)
            {
                switch (propertyName)
                {

                    case "EnhancementType":
                        instance.EnhancementType = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "SavedParams":
                        instance.SavedParams = reader.Read<System.Object[]>();
                        break;
                    // An unrecognized name has its value skipped instead of failing the load, so
                    // extra properties in a file are ignored.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        protected override object ReadObject<T>(ES3Reader reader)
        {
            // Only the fields found in the file are overwritten; the rest keep what the
            // EnhancementSave constructor set.
            var instance = new EnhancementSave();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3Type_EnhancementSaveArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// ES3Type_EnhancementSave.Instance is read at this moment; if that type has not been
        /// constructed yet, null is passed as the element type.
        /// </summary>
        public ES3Type_EnhancementSaveArray() : base(typeof(EnhancementSave[]), ES3Type_EnhancementSave.Instance)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Fifteen properties are listed, and WriteObject and the ReadObject switch use the same
    /// fifteen names.
    /// </summary>
    [ES3Properties(new[] { "Difficulty", "HighestScore", "Money", "GameStages", "MainMenuCount", "AllDieCount", "OpenArsenalCount", "EnhanceLevel", "AllMoney", "IsFirstEnterGame", "EnhancementsList", "EnhancementLevelDict", "PossessWeaponEnhancementList", "SelectedWeapon", "RespawnLimit" })]
    public class ES3Type_GameSaveData : ES3ObjectType
    {
        public static ES3Type Instance = null;

        public ES3Type_GameSaveData() : base(typeof(GameSaveData))
        {
            Instance = this;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (GameSaveData)obj;

            // The scalar fields pass their ES3Type directly, while the list and dictionary
            // properties below are written without one.
            writer.WriteProperty("Difficulty", instance.Difficulty, ES3Type_int.Instance);
            writer.WriteProperty("HighestScore", instance.HighestScore, ES3Type_int.Instance);
            writer.WriteProperty("Money", instance.Money, ES3Type_int.Instance);
            writer.WriteProperty("GameStages", instance.GameStages, ES3Type_int.Instance);
            writer.WriteProperty("MainMenuCount", instance.MainMenuCount, ES3Type_int.Instance);
            writer.WriteProperty("AllDieCount", instance.AllDieCount, ES3Type_int.Instance);
            writer.WriteProperty("OpenArsenalCount", instance.OpenArsenalCount, ES3Type_int.Instance);
            writer.WriteProperty("EnhanceLevel", instance.EnhanceLevel, ES3Type_int.Instance);
            writer.WriteProperty("AllMoney", instance.AllMoney, ES3Type_int.Instance);
            writer.WriteProperty("IsFirstEnterGame", instance.IsFirstEnterGame, ES3Type_bool.Instance);
            writer.WriteProperty("EnhancementsList", instance.EnhancementsList);
            writer.WriteProperty("EnhancementLevelDict", instance.EnhancementLevelDict);
            writer.WriteProperty("PossessWeaponEnhancementList", instance.PossessWeaponEnhancementList);
            writer.WriteProperty("SelectedWeapon", instance.SelectedWeapon, ES3Type_string.Instance);
            writer.WriteProperty("RespawnLimit", instance.RespawnLimit, ES3Type_int.Instance);
        }

        // Because values are matched by name, a save that lacks RespawnLimit, for example, still
        // loads with the 9999 set by the GameSaveData constructor when it goes through
        // ReadObject<T>(reader).
        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (GameSaveData)obj;
            foreach (string propertyName in reader.Properties)
            {
                switch (propertyName)
                {

                    case "Difficulty":
                        instance.Difficulty = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "HighestScore":
                        instance.HighestScore = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "Money":
                        instance.Money = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "GameStages":
                        instance.GameStages = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "MainMenuCount":
                        instance.MainMenuCount = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "AllDieCount":
                        instance.AllDieCount = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "OpenArsenalCount":
                        instance.OpenArsenalCount = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "EnhanceLevel":
                        instance.EnhanceLevel = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "AllMoney":
                        instance.AllMoney = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    case "IsFirstEnterGame":
                        instance.IsFirstEnterGame = reader.Read<System.Boolean>(ES3Type_bool.Instance);
                        break;
                    case "EnhancementsList":
                        instance.EnhancementsList = reader.Read<List<EnhancementSave>>();
                        break;
                    case "EnhancementLevelDict":
                        // The dictionary read from the file replaces the whole constructor-built
                        // dictionary instead of merging with it, so keys absent from the save are
                        // not added back.
                        instance.EnhancementLevelDict = reader.Read<Dictionary<int, int>>();
                        break;
                    case "PossessWeaponEnhancementList":
                        instance.PossessWeaponEnhancementList = reader.Read<List<string>>();
                        break;
                    case "SelectedWeapon":
                        instance.SelectedWeapon = reader.Read<System.String>(ES3Type_string.Instance);
                        break;
                    case "RespawnLimit":
                        instance.RespawnLimit = reader.Read<System.Int32>(ES3Type_int.Instance);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

        protected override object ReadObject<T>(ES3Reader reader)
        {
            // Fields missing from the file keep the new-save values GameSaveData's constructor
            // gives them.
            var instance = new GameSaveData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3Type_GameSaveDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Takes ES3Type_GameSaveData.Instance as the element serializer, which is set only once
        /// that type has been constructed.
        /// </summary>
        public ES3Type_GameSaveDataArray() : base(typeof(GameSaveData[]), ES3Type_GameSaveData.Instance)
        {
            Instance = this;
        }
    }
}

#endregion
