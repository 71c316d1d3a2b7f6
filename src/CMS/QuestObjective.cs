/*
 * Pairs an ObjectiveDefinition with instruction and flavour text, loaded under "quest_objectives"
 * and stored by string key in QuestObjectivesData. The ObjectiveType enum lists the objective
 * kinds that ObjectiveDefinition can name. Both methods branch on that type: one reports whether
 * the objective is client-authoritative, and the other picks which definition field holds the
 * target count.
 */
using Rennelor.Tools;
using System.Collections.Generic;

namespace CMS
{
    [CMSKey("quest_objectives")]
    public class QuestObjective : CMSDataGroup
    {
        [CMSField("objective")]
        public ObjectiveDefinition ObjectiveDefinition { get; private set; }

        [CMSField("instruction")]
        public string InstructionText { get; private set; }

        [CMSField("flavour_text")]
        public string FlavourText { get; private set; }

        public enum ObjectiveType
        {
            Any,
            AttainBountyRank,
            CompleteBountyStreak,
            CompleteBountyWithCredits,
            CompleteBountyWithCrewAlive,
            CompleteBountyWithCrewClass,
            CompleteBountyWithCrewFaction,
            CompleteBountyWithCrewRace,
            CompleteBountyWithCrewSkill,
            CompleteBountyWithFaction,
            CompleteBountyWithIntel,
            CompleteBountyWithShip,
            CompleteBountyWithSpecies,
            DefeatEnemies,
            DestroyShips,
            EvolveCrewClass,
            FightBountyBattle,
            FightCrewBattle,
            FightShipBattle,
            FuseCrewClass,
            FuseCrewClassToLevel,
            GachaPlay,
            HaveSoftCurrency,
            ObtainItemCrewBattle,
            ObtainItemShipBattle,
            ObtainItemEvo,
            ObtainItemXP,
            PassFailSkillTests,
            PurchaseShipContentId,
            SpendSoftCurrency,
            UpgradeShipContentid,
            UpgradeShipWithSchematic,
            UpgradeShipAbilityToLevel,
            UpgradeShipWithAbility,
            VisitNodeType,
            VisitNodeTypeInSector,
            VisitNodeWithTag,
        }

        /// <summary>
        /// Returns true for exactly four types: DefeatEnemies, DestroyShips, PassFailSkillTests and
        /// VisitNodeWithTag; every other type gives false. It reads ObjectiveDefinition directly,
        /// so a null definition throws NullReferenceException.
        /// </summary>
        public bool IsClientAuthoritative()
        {
            if (ObjectiveDefinition.ObjectiveType == ObjectiveType.DefeatEnemies ||
                ObjectiveDefinition.ObjectiveType == ObjectiveType.DestroyShips ||
                ObjectiveDefinition.ObjectiveType == ObjectiveType.PassFailSkillTests ||
                ObjectiveDefinition.ObjectiveType == ObjectiveType.VisitNodeWithTag)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the target count from the definition field that matches the objective type; for
        /// example, DestroyShips returns EnemyShipsDestroyed and FightCrewBattle returns
        /// BattleCount. Types with no case return 0. These include VisitNodeWithTag, although it is
        /// client-authoritative, and AttainBountyRank, whose rank is kept in BountyRank. A returned
        /// 0 therefore cannot be told apart from a stored zero count.
        /// </summary>
        public int GetCount()
        {
            switch (ObjectiveDefinition.ObjectiveType)
            {               
                case ObjectiveType.DefeatEnemies:
                    return ObjectiveDefinition.EnemyCrewDefeated;
                case ObjectiveType.DestroyShips:
                    return ObjectiveDefinition.EnemyShipsDestroyed;
                case ObjectiveType.PassFailSkillTests:
                    return ObjectiveDefinition.SkillTestCount;
                case ObjectiveType.FightBountyBattle:
                case ObjectiveType.FightCrewBattle:
                case ObjectiveType.FightShipBattle:
                    return ObjectiveDefinition.BattleCount;
                case ObjectiveType.ObtainItemCrewBattle:
                case ObjectiveType.ObtainItemShipBattle:
                case ObjectiveType.ObtainItemEvo:
                case ObjectiveType.ObtainItemXP:
                        return ObjectiveDefinition.ItemCount;
                case ObjectiveType.SpendSoftCurrency:
                    return ObjectiveDefinition.SoftCurrencyTarget;


                default:
                    return 0;

            }
        }
    }

    public class QuestObjectivesData : System.Collections.Generic.Dictionary<string, QuestObjective> { }
}
