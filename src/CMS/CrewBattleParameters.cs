using Rennelor.Tools;

namespace CMS
{
    /// <summary>
    /// What a crew battle asks of its blueprint, held inline: how many enemies, both bounds
    /// included.
    /// </summary>
    public class CrewBattleParameters : CMSDataCollection
    {
        [CMSField("enemies_between")]
        public MinMax EnemiesBetween { get; private set; }
    }
}
