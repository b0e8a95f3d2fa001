/*
 * Phase 0 of the month lesson only stores its settings and simulation; it subscribes to nothing
 * and its Cleanup, Update and FixedUpdate do nothing.
 */
using PRIVIVEX.SimTool.Simulation.Month;
using System;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    public class MonthPhase0 : BasePhase
    {
        private MonthSimulation monthSimulation;
        private PhaseSettings phaseSettings;

        [Serializable]
        public class PhaseSettings
        {

        }

        public MonthPhase0(PhaseSettings _phaseSettings, MonthSimulation _monthSimulation)
        {
            phaseSettings = _phaseSettings;
            monthSimulation = _monthSimulation;
        }

        public override void Cleanup()
        {
        }

        public override void Update()
        {
        }

        public override void FixedUpdate()
        {
        }
    }
}
