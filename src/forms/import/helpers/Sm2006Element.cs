/*
 * Holds the fields of one imported element: its page number, type, title, question and answer
 * text, and its repetition statistics. The string setters trim their input. Reset restores the
 * default values, so one instance can be filled, read and cleared again for the next element.
 */
using System;

namespace DORDANOR.forms.import.helpers {
    class Sm2006Element {
        private int pageNum;
        private string type;
        private string title;
        private string question;
        private string answer;
        private int interval;
        private int repetitions;
        private int lapses;
        private int lastRepetition;
        private double aFactor;
        private double uFactor;

        public int PageNum { get { return pageNum; } set { pageNum = value; }}
        /// <summary>
        /// The setters call Trim on the value, so assigning null throws instead of storing null.
        /// </summary>
        public string Type { get { return type; } set { type = value.Trim(); }}
        public string Title { get { return title; } set { title = value.Trim(); } }
        public string Question { get { return question; } set { question = value.Trim(); } }
        public string Answer { get { return answer; } set { answer = value.Trim(); } }
        public int Interval { get { return interval; } set { interval = value; } }
        public int Repetitions { get { return repetitions; } set { repetitions = value; } }
        public int Lapses { get { return lapses; } set { lapses = value; } }
        public int LastRepetition { get { return lastRepetition; } set { lastRepetition = value; } }        
        public double AFactor { get { return aFactor; } set { aFactor = value; } }        
        public double UFactor { get { return uFactor; } set { uFactor = value; } }        
        
        /// <summary>
        /// Calls Reset so every string starts empty rather than null and the numeric fields start
        /// at their defaults.
        /// </summary>
        public Sm2006Element() {
            this.Reset();
        }

        /// <summary>
        /// aFactor is the only field that does not reset to zero or empty; it returns to 3.
        /// </summary>
        public void Reset() {
            this.pageNum = 0;
            this.type = string.Empty;
            this.title = string.Empty;
            this.answer = string.Empty;
            this.question = string.Empty;
            this.aFactor = 3;
            this.uFactor = 0;
            this.interval = 0;
            this.lapses = 0;
            this.lastRepetition = 0;
            this.repetitions = 0;
        }
    }
}
