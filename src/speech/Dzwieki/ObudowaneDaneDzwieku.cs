/*
 * Wraps one recording for comparison. It keeps the input samples, a silence-trimmed copy and a
 * copy after a further PreAmfaza step, and builds a DaneDzwieku analysis from that last copy. A
 * sound given without a counterpart is treated as the model. A sound given with one copies the
 * model's CzestoscPodstawowaWzorca, so the model must be processed first.
 */
using System;
using DORDANOR.speech.Dzwieki;

namespace DORDANOR.speech.Dzwieki
{
  [SerializableAttribute()]
  public class ObudowaneDaneDzwieku
  {
    public STATUS WynikNormalizacjiDzwieku;

    public DaneDzwieku m_daneDzwieku;
    public bool JestWzorcem; 
    
    public short[] OryginalnyDzwiek;
    private short[] DzwiekPoWycienciuCiszy;
    public short[] DzwiekPOWycienciuCiszyIPrzeamfazie;
    public string SciezkaZgranegoPliku;


    public void ZgrajSieZPliku(string scierzka, ObudowaneDaneDzwieku DzwiekZKtorymPorownojemy)
    {
      Dzwiek d = new Dzwiek();
      d.ZgrajSieZPliku(scierzka);

      ZgrajSieZTablicy(d.ZworocDzwiek(), DzwiekZKtorymPorownojemy);
    }

    public void ZgrajSieZTablicy(short[] DzwiekIN, ObudowaneDaneDzwieku DzwiekZKtorymPorownojemy)
    {
      if (DzwiekZKtorymPorownojemy != null) JestWzorcem = false; // jak nie podano 
      else                                  JestWzorcem = true; // to jest wzorzec
      
      OryginalnyDzwiek = DzwiekIN;

      Dzwiek d = new Dzwiek();
      d.ZgrajSieZTablicy(DzwiekIN);

      // Only the compared sound is normalized, and its status comes from ZnormalizujSie. The model
      // skips normalization, always reports OK and is trimmed with different arguments.
      if (!JestWzorcem)  // jak to nie jest wzorzec, to normalizuj i wytnij ciszę
      {
        d.PreAmfaza(0.5);
        WynikNormalizacjiDzwieku = d.ZnormalizujSie(50, 5.0, 1.1);
        d.WytnijCiszePrzodTyl(150, 7, true);

      }
      else // jak to jest wzorzec, to tylko wytnij ciszę, bez normalizacji
      {
        WynikNormalizacjiDzwieku = STATUS.OK;
        d.WytnijCiszePrzodTyl(50, 7, false);
      }
      
      DzwiekPoWycienciuCiszy = d.ZworocDzwiek();

      d.PreAmfaza(0.95);
      DzwiekPOWycienciuCiszyIPrzeamfazie = d.ZworocDzwiek();
      
      
      m_daneDzwieku = new DaneDzwieku();
      m_daneDzwieku.JestWzorcem = this.JestWzorcem;

      if (DzwiekZKtorymPorownojemy != null) m_daneDzwieku.CzestoscPodstawowaWzorca = DzwiekZKtorymPorownojemy.m_daneDzwieku.CzestoscPodstawowaWzorca;
      
      m_daneDzwieku.ZrobSie(DzwiekPOWycienciuCiszyIPrzeamfazie,DlugoscWykresow);
    }

    /// <summary>
    /// Both accessors return the trimmed samples, not the later PreAmfaza copy. Before
    /// ZgrajSieZTablicy has run, dlugoscDzwieku throws and ZwrocDzwiek returns null.
    /// </summary>
    public int dlugoscDzwieku()
    {
      return DzwiekPoWycienciuCiszy.Length;
    }

    public short[] ZwrocDzwiek()
    {
      return DzwiekPoWycienciuCiszy;
    }
    public enum STATUS
    {
      OK = 0,
      TOO_QUIET = 1,
      TOO_LOUD = 2,
    }
    public int DlugoscWykresow = 548;
  }
}
