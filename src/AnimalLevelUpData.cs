/*
 * Holds the config values for one level of an animal. These include the gold cost, duration,
 * charge tuning, ride-time bonuses and a set of behaviour flags. It extends CharactorData, whose
 * movement fields such as jumpForce, jumpNum and levelMaxSpeed belong to the same record. Clone is
 * the only place that decides which of these fields survive a copy.
 */
using UnityEngine;

namespace NORDEREN{
	public class AnimalLevelUpData : CharactorData {
		[ConfigData]
		public int level;
		[ConfigData]
		public int nextID;
		[ConfigData]
		public int goldCost;
		[ConfigData]
		public int duration;
		[ConfigData]
		public int rideStartSkillCount;
		[ConfigData]
		public int maxChargeCount;
		[ConfigData]
		public float chargeTime;
		[ConfigData]
		public float chargeAccelerate;
		[ConfigData]
		public float ratioAcceToDece;
		[ConfigData]
		public float chargeCooldown;
		[ConfigData]
		public bool isDaddy;
		[ConfigData]
		public float offrideTipTime;
		[ConfigData]
		public  float maxYSpeedGlide;
		[ConfigData]
		public int rareAnimalWeight;
		[ConfigData]
		public bool offRideDaddy;
		[ConfigData]
		public bool clearTap;
		[ConfigData]
		public bool quickLand;
		[ConfigData]
		public bool fallDaddy;
		[ConfigData]
		public float addRideTimeEatGold;
		[ConfigData]
		public float addRideTimeEatEnemy;
		[ConfigData]
		public int extraGoldEatEnemy;
		[ConfigData]
		public bool canRideAtStart;
		
		/// <summary>
		/// Copies every field declared here, plus des, id, name and the inherited CharactorData
		/// movement values, into a new instance. A field added to this class or to CharactorData is
		/// not copied unless it is also listed here, so a clone would silently carry its default
		/// value.
		/// </summary>
		public override BasicData Clone(){
			return new AnimalLevelUpData () {
				id = id,
				name = name,
				des = des,
				level = level,
				nextID = nextID,
				goldCost = goldCost,
				duration = duration,
				jumpForce = jumpForce,
				jumpNum = jumpNum,
				shouldResetPos = shouldResetPos,
				resetPosSpeed = resetPosSpeed,
				levelAccelerate = levelAccelerate,
				levelMaxSpeed = levelMaxSpeed,
				jumpGroundOnly = jumpGroundOnly,
				rideStartSkillCount = rideStartSkillCount,
				jumpReleaseSpeed = jumpReleaseSpeed,
				maxChargeCount = maxChargeCount,
				chargeTime = chargeTime,
				chargeAccelerate = chargeAccelerate,
				ratioAcceToDece = ratioAcceToDece,
				chargeCooldown = chargeCooldown,
				isDaddy = isDaddy,
				offrideTipTime = offrideTipTime,
				maxYSpeedGlide = maxYSpeedGlide,
				rareAnimalWeight = rareAnimalWeight,
				offRideDaddy = offRideDaddy,
				clearTap = clearTap,
				quickLand = quickLand,
				fallDaddy = fallDaddy,
				addRideTimeEatGold = addRideTimeEatGold,
				addRideTimeEatEnemy = addRideTimeEatEnemy,
				extraGoldEatEnemy = extraGoldEatEnemy,
				canRideAtStart = canRideAtStart,
			};
		}
	}
}
