/// <summary>
/// One effect of some magnitude: given by a part, a prefix or suffix, a chassis, a weapon hit or
/// a robot to a nearby robot.
/// </summary>
public class ModuleEffect
{
    public ModuleEffectTypeData TypeData;
    /// <summary>
    /// The kind of system the effect is limited to; None means it is not limited.
    /// </summary>
    public EntitySystemCategory SystemCategory;
    public float Magnitude;
    /// <summary>
    /// Turns the effect lasts; -1 means as long as whatever holds it.
    /// </summary>
    public int DurationInTurns;

    public static ModuleEffect Create(ModuleEffectType Type, EntitySystemCategory SystemCategory, float Magnitude, int DurationInTurns = -1)
    {
        ModuleEffect toReturn = new ModuleEffect();
        toReturn.TypeData = ModuleEffectTypeData.Lookup[(int)Type];
        toReturn.SystemCategory = SystemCategory;
        toReturn.Magnitude = Magnitude;
        toReturn.DurationInTurns = DurationInTurns;
        return toReturn;
    }

    /// <summary>
    /// DeserializeFrom reads the fields in this order.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem((int)this.TypeData.Type)
            .AddItem((int)this.SystemCategory)
            .AddItem(this.Magnitude)
            .AddItem(this.DurationInTurns);
    }

    public static ModuleEffect DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        ModuleEffectType type = (ModuleEffectType)InputBuffer.ReadInt32();
        EntitySystemCategory category = (EntitySystemCategory)InputBuffer.ReadInt32();
        float magnitude = InputBuffer.ReadFloat();
        return Create(type, category, magnitude, InputBuffer.ReadInt32());
    }

    /// <summary>
    /// Writes e.g. "Max health +20", naming the kind of system when the effect is limited to
    /// another kind than the one being shown.
    /// </summary>
    public void WriteOneLineDescriptionToBuffer(ZenmevelCharacterDoubleBuffer Buffer, EntitySystemCategory SystemContext)
    {
        Buffer.Add(string.Format(Language.Current.GetValue("ModuleEffect_OneLine_" + this.TypeData.Type), this.TypeData.FormatMagnitude(this.Magnitude)));
        if (this.SystemCategory != EntitySystemCategory.None && this.SystemCategory != SystemContext)
            Buffer.Add(" (" + Language.Current.GetValue("EntitySystemCategory_" + this.SystemCategory) + ")");
    }
}
