/*
 * Holds the header fields of a program (programmer name, description, creation date and highest
 * group number), and each raises a change notice when set. The constructor copies the three
 * colours from an existing view model. When it is given a list of Data, it also fills these fields
 * and the inherited InstructionNumber, JobName and UID from the list. If no date was ever set, the
 * date falls back to today's date the first time it is read.
 */
using System.Collections.Generic;
using System;

namespace PlasmaInterconStandalone.ViewModel
{
    class HeaderMenuViewModel : MainViewModel
    {
        private string _programmerName;
        private string _programDescription;
        private string _dateCreated;
        private int _maxGroupNumber;
        
        /// <summary>
        /// Only data[0] is read, so later entries in the list have no effect. The event number is
        /// zero-padded to three digits: 7 becomes "007" and 42 becomes "042", while a number that
        /// already has three or more digits is unchanged. Without data, only the colours are
        /// copied.
        /// </summary>
        public HeaderMenuViewModel(MainViewModel context, List<Data> data = null)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;

            if (data != null)
            {
                this.InstructionNumber = data[0].EventNumber.ToString().PadLeft(3, '0');
                this.JobName = data[0].JobName;
                this.ProgrammerName = data[0].ProgrammerName;
                this.ProgramDescription = data[0].ProgramDescription;
                this.DateCreated = data[0].DateCreated;
                this.MaxGroupNumber = data[0].MaxGroupNumber;
                this.UID = data[0].UID;
            }
        }

        public string ProgrammerName
        {
            get
            {
                return _programmerName;
            }
            set
            {
                _programmerName = value;
                OnPropertyChanged("ProgrammerName");
            }
        }

        public string ProgramDescription
        {
            get
            {
                return _programDescription;
            }
            set
            {
                _programDescription = value;
                OnPropertyChanged("ProgramDescription");
            }
        }

        public string DateCreated
        {
            get
            {
                // A null or empty date is replaced on read by the text before the first space of
                // today's DateTime.ToString() output, which under the usual culture formats is the
                // date without the time.
                if(string.IsNullOrEmpty(_dateCreated))
                {
                    var date = DateTime.Today;
                    var dateComponents = date.ToString().Split(' ');
                    // This writes the field directly rather than going through the setter, so no
                    // change notice is raised for the filled-in date.
                    this._dateCreated = dateComponents[0]; 
                }
                return _dateCreated;
            }
            set { _dateCreated = value; OnPropertyChanged("DateCreated"); }
        }

        public int MaxGroupNumber
        {
            get
            {
                return _maxGroupNumber;
            }
            set
            {
                _maxGroupNumber = value;
                OnPropertyChanged("MaxGroupNumber");
            }
        }
    }
}
