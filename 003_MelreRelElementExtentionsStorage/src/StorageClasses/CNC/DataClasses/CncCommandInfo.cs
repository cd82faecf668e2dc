/*
 * Holds one CNC command entry: its code, a dimension measured from start or end, its length and
 * its tolerance. Each property setter raises PropertyChanged so bound views refresh. The full
 * constructor writes fields directly and raises no events.
 */
using System.ComponentModel;

namespace MelreRel.ElementExtentions.StorageClasses.CNC.DataClasses
{
    public class CncCommandInfo : INotifyPropertyChanged
    {
        #region Fields
        private CncCommand command;
        /// <summary>
        /// Starts empty so the parameterless constructor leaves CommandCode non-null. The full
        /// constructor stores whatever it receives, including null.
        /// </summary>
        private string commandCode = "";
        private double dimensionFromStartEnd;
        private double commandLength;
        private double commandTolerance;
        #endregion

        #region Constructors
        public CncCommandInfo() { }

        public CncCommandInfo(
            CncCommand command,
            string commandCode,
            double dimensionFromStartEnd,
            double commandLength,
            double commandTolerance)
        {
            this.command = command;
            this.commandCode = commandCode;
            this.dimensionFromStartEnd = dimensionFromStartEnd;
            this.commandLength = commandLength;
            this.commandTolerance = commandTolerance;
        }
        #endregion

        #region Properties
        public CncCommand Command
        {
            get { return command; }
            // Like every setter here, this fires even when the new value equals the old one. It
            // fires only after the field is updated, so handlers read the new value.
            set { command = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Command))); }
        }

        public string CommandCode
        {
            get { return commandCode; }
            set { commandCode = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommandCode))); }
        }

        public double DimensionFromStartEnd
        {
            get { return dimensionFromStartEnd; }
            set { dimensionFromStartEnd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DimensionFromStartEnd))); }
        }

        public double CommandTolerance
        {
            get { return commandTolerance; }
            set { commandTolerance = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommandTolerance))); }
        }

        public double CommandLength
        {
            get { return commandLength; }
            set { commandLength = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CommandLength))); }
        }
        #endregion

        #region Events
        /// <summary>
        /// Setters invoke this with ?., so assignments work when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
