/*
 * Gives the speech analysis form a small interface over an ObrabiaczYCSI worker. The constructor
 * creates the worker and loads the given file at once. RenderGraphs, the GetGraph methods and
 * DajopisWyrazeniaDoOkienka pass straight through to the worker. Compute compares a recording with
 * the model and copies the worker's scores into the public Grades object.
 */
using System.Drawing;
using DORDANOR.speech.Ztablicowane;
using DORDANOR.data.files;


namespace DORDANOR.speech
{
	public class YouCanSayIt
	{
		public Grades grades;

    public ObrabiaczYCSI worker;

    private string nazwaWyrazenia;
		private DORDANOR.forms.speech.AnalyseSpeech form;
    private Storage storage;

		public YouCanSayIt(DORDANOR.forms.speech.AnalyseSpeech callForm, string SciezkaPlikuMP3, string NazwaWyrazenia, Storage storage)
    {
      this.storage = storage;

      form = callForm;
      this.nazwaWyrazenia = NazwaWyrazenia;
      grades = new Grades();
      worker = ObrabiaczYCSI.CreateIntance(form, storage);
      worker.ZaldaujPlikIWszystkoInne(SciezkaPlikuMP3);
    }

    public void Reset()
    {
      worker.WyczyscTablice();
    }

    public void RenderGraphs(bool CzyZrobicDopasowanie, bool CzyRysowacSpektrogram, bool CzyRysowacAmplitude, bool CzyRysowacAkcent, bool CzyRysowacIntonacje)
    {
      worker.NarysujObrazeczki(CzyZrobicDopasowanie, CzyRysowacSpektrogram, CzyRysowacAmplitude, CzyRysowacAkcent, CzyRysowacIntonacje);
    }

    public Bitmap GetGraphModel()
    {
      return worker.ZwrocWzorzec();
    }

    public Bitmap GetGraphUser()
    {
      return worker.ZwrocZgrany();
    }

    public Bitmap GetGraphCorrectness()
    {
      return worker.ZwrocNiepoprawnosci();
    }

    public void Compute(short[] zgranyDzwiek)
    {
      // A null recording returns at once, leaving the previous grades unchanged.
      if (zgranyDzwiek == null) { return; }

      worker.PorownajWzorzezZeZgranym(zgranyDzwiek);
      this.grades.intonationGrade = worker.OcenaCzestosci;
      this.grades.accentGrade     = worker.OcenaEnergii;
      this.grades.totalGrade      = worker.OcenaKoncowa;
      this.grades.correctnessGrade  = worker.OcenaPoprawnosci;
      this.grades.OcenaSrednia    = worker.OcenaSrednia;
      this.grades.paceGrade     = worker.OcenaTempa;
      this.grades.information    = worker.StatusDzwieku;
      this.grades.wasOK          = worker.wasOK;
    }

    public string DajopisWyrazeniaDoOkienka(int RozmiarCzcionki)
    {
      return worker.NarysujText(nazwaWyrazenia, RozmiarCzcionki);
    }

    /// <summary>
    /// Plain holder for the latest scores, filled field by field in Compute. information and wasOK
    /// come from the worker's sound status.
    /// </summary>
    public class Grades
		{
			public string information;
			public int intonationGrade;
			public int accentGrade;
			public int paceGrade;
			public int correctnessGrade;
			public int totalGrade;
			public int OcenaSrednia;
      public bool wasOK;
		} //public class Grades
	}
}
