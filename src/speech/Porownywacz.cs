/*
 * Compares a pattern recording with a second recording by building pairs of normalized charts from
 * their feature arrays, finding a time transformation that aligns the recorded charts to the
 * pattern, and scoring how well each aligned pair agrees. Porownaj drives the process: it fills
 * three groups of DwaWykresy, computes a coarse transformation from the cepstral group with
 * DopasujZGrubszaFunkcje, and optionally refines it on the second group with
 * DopasujSzczegolowoFunkcje. It then applies the result to every pair through WszystkieKryteria
 * and collects all scores in WynikiOcen. The transformation, an incorrectness chart and energy
 * charts go to static fields of Ztablicowane.Wykresy, and the public flags decide which charts are
 * also saved as bitmaps. Chart producers keep state: each TransformujSieIStworzDane call replaces
 * what Zwroc_Wygladz_ returns afterwards, so the order of transform and read calls matters.
 */
using System;


namespace DORDANOR.speech
{
    class Porownywacz : DORDANOR.speech.PodsFuncje.podstFuncje
    {
        /// <summary>
        /// Copied from the pattern in Porownaj and passed as the length argument to every
        /// SaveDataAsBitmap call, so it must be set before RysujKryteriaFunkcji is used.
        /// </summary>
        int DlugoscWykresow;

        //Składuje oceny wyników wypowiedzi
        public OcenaZWykresow[] WynikiOcen;

        //Zawiera rózne zmiane potrzebne do wymuszenia narysowania wykresów obrazów dopasowania
        public bool rysujemy = false;
        public bool rysujemySpekt = false;
        public bool rysujemyAmplituda = false;
        public bool rysujemyCzestoscPodst = false;
        public bool rysujObwiednieZGory = false;
        /// <summary>
        /// Only this flag defaults to true, so the incorrectness bitmap is written on every
        /// Porownaj unless it is cleared; the other drawing flags default to false.
        /// </summary>
        public bool rysyjemyNiepoprawnosci = true;

        //służy do oceny zgodności dwóch wykresów
        private DORDANOR.speech.Oceniacze.ZgodnoscDwochFunkcji m_OceniaczZgodnosci =
                new DORDANOR.speech.Oceniacze.ZgodnoscDwochFunkcji();
        //służy do dopasowania się wykresów
        private DORDANOR.speech.Dopasowywacze.DopasowywaczFunkcji m_DopasowywaczFunkcji =
            new DORDANOR.speech.Dopasowywacze.DopasowywaczFunkcji();

        //zawiera aktualne stopnie wygładzenia wykresu
        //gdy wszystkich programista tego chce
        public int WygladzenieZadane = 666;
        /// <summary>
        /// Porownaj reads WygladzenieZadane as the first (coarse) smoothing and WygladzenieZadane2
        /// as the second, so both must hold the wanted values before each call.
        /// </summary>
        public int WygladzenieZadane2 = 666;
        //np. gdy jest w programie coś niemodyfikowalnego co wymaga tylko
        //jednego wygładzenia
        public int minWygladz1 = 666;
        /// <summary>
        /// Overwritten by each Porownaj with the smoothing values that produced the final
        /// transformation; the rysujemy branch redraws the charts with them.
        /// </summary>
        public int minWygladz2 = 666;

        //obrabiacz jest wymagany do zmiany wielkości kompontu kreującego progres wykonania
        ObrabiaczYCSI obrabiacz;

        /// <summary>
        /// Główna funkcja porównująca do siebie dwa dźwięki: wzorzec i nagranie.
        /// Najpierw dopasowuje wykresy przy pierwszym (grubszym) wygładzeniu, potem
        /// opcjonalnie poprawia dopasowanie przy drugim wygładzeniu. Na dopasowanych
        /// wykresach oblicza oceny zgodności oraz oceny dodatkowe (częstości, długość,
        /// spektrogram, niepoprawności, tempo).
        /// </summary>
        /// <param name="obr"></param>
        /// <param name="W_Obudowany"></param>
        /// <param name="Z_Obudowany"></param>
        public void Porownaj(ObrabiaczYCSI obr, DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku W_Obudowany, DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku Z_Obudowany)
        {
            // Progress is reported in fixed steps from 40 to 100, each followed by a 10 ms sleep
            // of the calling thread. obr is also stored in obrabiacz, and later steps update
            // progress through either reference, which is the same object.
            obr.ComputeProgess = 40;
            System.Threading.Thread.Sleep(10);
            this.obrabiacz = obr;

            int gruboscWstepnegoWygladzenia = WygladzenieZadane;
            int gruboscDrugieWygladzenia = WygladzenieZadane2;

            this.DlugoscWykresow = W_Obudowany.DlugoscWykresow;

            DORDANOR.speech.Dzwieki.DaneDzwieku W_dane = new Dzwieki.DaneDzwieku();
            W_dane = W_Obudowany.m_daneDzwieku;
            DORDANOR.speech.Dzwieki.DaneDzwieku Z_dane = new Dzwieki.DaneDzwieku();
            Z_dane = Z_Obudowany.m_daneDzwieku;

            short[] W_amplituda = W_Obudowany.m_daneDzwieku.m_Amplituda;
            short[] W_czestosc = W_Obudowany.m_daneDzwieku.m_Czestosc;
            short[] W_Dzwiecznosc = W_Obudowany.m_daneDzwieku.m_Dzwiecznosc;
            short[] W_Ekstrema = W_Obudowany.m_daneDzwieku.m_Ekstrema;
            short[] W_Energia = W_Obudowany.m_daneDzwieku.m_Energia;
            String[] W_Obwiednia = W_Obudowany.m_daneDzwieku.m_Obwiednia;
            short[] W_wyrazy = W_Obudowany.m_daneDzwieku.m_wyrazy;
            short[][] W_ZmianyS = W_Obudowany.m_daneDzwieku.m_ZmianyS;
            short[] W_ZmianySABS = W_Obudowany.m_daneDzwieku.m_ZmianySABS;
            short[][] W_FiltryMelowe = W_Obudowany.m_daneDzwieku.m_FiltryMelowe;
            short[][] W_CepstWspolczynniki = W_Obudowany.m_daneDzwieku.m_CepstWspolczynniki;
            DORDANOR.speech.Spektrogramy.Spektrogram W_specy = W_Obudowany.m_daneDzwieku.m_Spektrogram;

            short[] Z_amplituda = Z_Obudowany.m_daneDzwieku.m_Amplituda;
            short[] Z_czestosc = Z_Obudowany.m_daneDzwieku.m_Czestosc;
            short[] Z_Dzwiecznosc = Z_Obudowany.m_daneDzwieku.m_Dzwiecznosc;
            short[] Z_Ekstrema = Z_Obudowany.m_daneDzwieku.m_Ekstrema;
            short[] Z_Energia = Z_Obudowany.m_daneDzwieku.m_Energia;
            String[] Z_Obwiednia = Z_Obudowany.m_daneDzwieku.m_Obwiednia;
            short[] Z_wyrazy = Z_Obudowany.m_daneDzwieku.m_wyrazy;
            short[][] Z_ZmianyS = Z_Obudowany.m_daneDzwieku.m_ZmianyS;
            short[] Z_ZmianySABS = Z_Obudowany.m_daneDzwieku.m_ZmianySABS;
            short[][] Z_FiltryMelowe = Z_Obudowany.m_daneDzwieku.m_FiltryMelowe;
            short[][] Z_CepstWspolczynniki = Z_Obudowany.m_daneDzwieku.m_CepstWspolczynniki;
            DORDANOR.speech.Spektrogramy.Spektrogram Z_specy = Z_Obudowany.m_daneDzwieku.m_Spektrogram;

            //1. Grupa wykresów-Cepstrum-zgrane wstępnie będą następować
            int numerGrupyWykresow = W_CepstWspolczynniki.GetLength(0);

            // One pair per cepstral coefficient row of the pattern; the recording is indexed with
            // the same row numbers, so it needs at least as many rows.
            DwaWykresy[] WstepneWygladzania = new DwaWykresy[numerGrupyWykresow];
            for (int i = 0; i < WstepneWygladzania.Length; i++)
            {
                WstepneWygladzania[i] = new DwaWykresy();
                WstepneWygladzania[i].ZgrajSieINormalizuj(W_dane.m_CepstWspolczynniki[i], Z_dane.m_CepstWspolczynniki[i], "Cepst" + i);
            }
            obr.ComputeProgess = 47;
            System.Threading.Thread.Sleep(10);

            //2. Grupa wykresów koncowe wygładzanie
            //Cepstrum jest juz zgrane
            int numerGrupyWykresowKoncowych = 11;
            // The eleven pairs are filled by fixed indexes, so the data needs at least eight
            // cepstral rows, two ZmianyS rows and two mel filter rows. Pair 0 (energia) is later
            // reached by flat index WstepneWygladzania.Length for the saved energy charts. Cepst0,
            // 6 and 7 get new producers separate from group 1, so transforming group 1 leaves
            // these untouched.
            DwaWykresy[] KoncoweWygladzania = new DwaWykresy[numerGrupyWykresowKoncowych];
            for (int i = 0; i < KoncoweWygladzania.Length; i++)
                KoncoweWygladzania[i] = new DwaWykresy();

            KoncoweWygladzania[0].ZgrajSieINormalizuj(W_Energia, Z_Energia, "energia");
            KoncoweWygladzania[1].ZgrajSieINormalizuj(W_Dzwiecznosc, Z_Dzwiecznosc, "dzwiecznosc");
            KoncoweWygladzania[2].ZgrajSieINormalizuj(W_amplituda, Z_amplituda, "amplituda");
            KoncoweWygladzania[3].ZgrajSieINormalizuj(W_wyrazy, Z_wyrazy, "wyrazy");
            KoncoweWygladzania[4].ZgrajSieINormalizuj(W_dane.m_OdwrotneWyrazy, Z_dane.m_OdwrotneWyrazy, "OdwrotneWyrazy");
            KoncoweWygladzania[5].ZgrajSieINormalizuj(W_dane.m_CepstWspolczynniki[0], Z_dane.m_CepstWspolczynniki[0], "Cepst0");
            KoncoweWygladzania[6].ZgrajSieINormalizuj(W_dane.m_CepstWspolczynniki[6], Z_dane.m_CepstWspolczynniki[6], "Cepst6");
            KoncoweWygladzania[7].ZgrajSieINormalizuj(W_dane.m_CepstWspolczynniki[7], Z_dane.m_CepstWspolczynniki[7], "Cepst7");
            KoncoweWygladzania[8].ZgrajSieINormalizuj(W_ZmianyS[1], Z_ZmianyS[1], "zmianyS1");
            KoncoweWygladzania[9].ZgrajSieINormalizuj(W_FiltryMelowe[0], Z_FiltryMelowe[0], "FiltrMel0");
            KoncoweWygladzania[10].ZgrajSieINormalizuj(W_FiltryMelowe[1], Z_FiltryMelowe[1], "FiltrMel1");

            obrabiacz.ComputeProgess = 54;
            System.Threading.Thread.Sleep(10);


            //3. Pozostałe Wykresy dodatkowe
            //nie ma żadnej informacji ile tego jest więc dodać tyle ile jest 
            int numerGrupyWykresowDodatkowych = 4 + W_FiltryMelowe.GetLength(0) + Z_ZmianyS.GetLength(0) + W_CepstWspolczynniki.GetLength(0) + Z_dane.m_Jasnosc.GetLength(0);
            // The size is 4 fixed pairs plus one per ZmianyS row, mel filter row, cepstral row and
            // brightness row, placed in that order by the offsets below. Example: 3 ZmianyS, 2 mel
            // filter, 12 cepstral and 1 brightness row give 22 pairs, with ZmianyS at 4–6, mel
            // filters at 7–8, cepstrum at 9–20 and brightness at 21.
            DwaWykresy[] DodatkoweWygladzania = new DwaWykresy[numerGrupyWykresowDodatkowych];
            for (int i = 0; i < DodatkoweWygladzania.Length; i++)
                DodatkoweWygladzania[i] = new DwaWykresy();

            DodatkoweWygladzania[0].ZgrajSieINormalizuj(W_Ekstrema, Z_Ekstrema, "ekstrema");
            DodatkoweWygladzania[1].ZgrajSieINormalizuj(W_Dzwiecznosc, Z_Dzwiecznosc, "dzwiecznosc");
            DodatkoweWygladzania[2].ZgrajSieINormalizuj(W_amplituda, Z_amplituda, "amplituda");
            DodatkoweWygladzania[3].ZgrajSieINormalizuj(W_ZmianySABS, Z_ZmianySABS, "zmianySABS");

            //ZmianyS
            for (int i = 0; i < Z_ZmianyS.GetLength(0); i++)
                DodatkoweWygladzania[i + 4].ZgrajSieINormalizuj(W_ZmianyS[i], Z_ZmianyS[i], "zmianyS" + i);

            //FiltryMelowe
            for (int i = 0; i < W_FiltryMelowe.GetLength(0); i++)
                DodatkoweWygladzania[i + 4 + Z_ZmianyS.GetLength(0)].ZgrajSieINormalizuj(W_FiltryMelowe[i], Z_FiltryMelowe[i], "FiltrMel" + i);

            //Cepstrum
            for (int i = 0; i < W_CepstWspolczynniki.GetLength(0); i++)
                DodatkoweWygladzania[i + 4 + W_FiltryMelowe.GetLength(0) + Z_ZmianyS.GetLength(0)].ZgrajSieINormalizuj(W_CepstWspolczynniki[i], Z_CepstWspolczynniki[i], "Cepst" + i);

            //Jasnosc
            for (int i = 0; i < Z_dane.m_Jasnosc.GetLength(0); i++)
                DodatkoweWygladzania[i + 4 + W_FiltryMelowe.GetLength(0) + Z_ZmianyS.GetLength(0) + W_CepstWspolczynniki.GetLength(0)].ZgrajSieINormalizuj(W_dane.m_Jasnosc[i], Z_dane.m_Jasnosc[i], "jasnosc" + i);

            obrabiacz.ComputeProgess = 58;
            System.Threading.Thread.Sleep(10);

            //STWORZENIE OBIEKTU

            WszystkieKryteria WszytsoWazne = new WszystkieKryteria();
            // The flat index used by WzorzecNumer, ZgranyNumer and NazwaNumer runs through these
            // arrays in this order: initial, final, then additional.
            WszytsoWazne.WstepneWygladzania = WstepneWygladzania;
            WszytsoWazne.KoncoweWygladzania = KoncoweWygladzania;
            WszytsoWazne.DodatkoweWygladzania = DodatkoweWygladzania;

            // At least 15, since the final group has 11 pairs and the additional group at least 4,
            // so the averages over this count below never divide by zero.
            int zmiennaIteracyjna = WstepneWygladzania.Length + KoncoweWygladzania.Length + DodatkoweWygladzania.Length;

            // OcenaZWykresow is a struct, so the new array already holds default elements whose
            // fields are set in place in the scoring loop.
            OcenaZWykresow[] ValueOfLoss = new OcenaZWykresow[zmiennaIteracyjna];

            int tempOcena = Int32.MaxValue;
            short[] tempTransformacjaKoncowa = new short[W_amplituda.Length];

            DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz _Wygladzacz = new ObrabiaczeWykresow.Wygladzacz();

            //Dopasowujemy dwie funkcje dla pierwszego wygładzenia
            short[] transformacjaZGrubsza = DopasujZGrubszaFunkcje(WszytsoWazne.WstepneWygladzania, new int[1], gruboscWstepnegoWygladzenia);
            obrabiacz.ComputeProgess = 65;
            System.Threading.Thread.Sleep(10);

            //Poprawiamy to dopasowanie ale juz dla drugiego wygładzenia
            short[] OstateczneDopasowanie = new short[transformacjaZGrubsza.Length];
            obrabiacz.ComputeProgess = 73;
            System.Threading.Thread.Sleep(10);
            // When parametry.razy2Wygladzamy is set, the coarse transformation is refined on the
            // final group with the second smoothing; otherwise the coarse one is used as is. The
            // array allocated above is replaced in both cases.
            if (DORDANOR.speech.Ztablicowane.parametry.razy2Wygladzamy)
            {
                OstateczneDopasowanie = DopasujSzczegolowoFunkcje(WszytsoWazne.KoncoweWygladzania, new int[2], gruboscDrugieWygladzenia, transformacjaZGrubsza);
            }
            obrabiacz.ComputeProgess = 77;
            System.Threading.Thread.Sleep(10);
            if (!DORDANOR.speech.Ztablicowane.parametry.razy2Wygladzamy)
            {
                OstateczneDopasowanie = transformacjaZGrubsza;
            }

            // Stored in a static field of Ztablicowane.Wykresy. TransformujSie then rebuilds every
            // pair with it, each recorded chart warped and smoothed by its group's setting.
            DORDANOR.speech.Ztablicowane.Wykresy.Transformacja = OstateczneDopasowanie;

            //Obliczone funkcje ustawiamy na wykresach
            WszytsoWazne.TransformujSie(gruboscWstepnegoWygladzenia, gruboscDrugieWygladzenia, OstateczneDopasowanie);
            obrabiacz.ComputeProgess = 80;
            System.Threading.Thread.Sleep(10);

            //Wykresy są przygotowane więc obliczamy ich współczynniki zgodności
            for (int i = 0; i < zmiennaIteracyjna; i++)
            {
                // Each pair is scored after TransformujSie, so the recorded chart compared here is
                // the warped one; the pair's name is passed along and stored with the score.
                ValueOfLoss[i].wartoscOceny = m_OceniaczZgodnosci.ZgodnoscFunkcji(WszytsoWazne.WzorzecNumer(i),WszytsoWazne.ZgranyNumer(i),WszytsoWazne.NazwaNumer(i));
                ValueOfLoss[i].nazwa = WszytsoWazne.NazwaNumer(i);
            }

            // The per-pair scores are averaged with integer division; for example a sum of 1003
            // over 15 pairs gives 66.
            int suma = 0;
            for (int i = 0; i < ValueOfLoss.Length; i++)
                suma += ValueOfLoss[i].wartoscOceny;
            int temp = suma / ValueOfLoss.Length;


            // tempOcena starts at Int32.MaxValue and this runs once, so the equality test always
            // holds and the smoothing values and OstateczneDopasowanie are recorded as the final
            // ones.
            tempOcena = Math.Min(tempOcena, temp);
            if (tempOcena == temp)
            {
                minWygladz1 = gruboscWstepnegoWygladzenia;
                minWygladz2 = gruboscDrugieWygladzenia;
                tempTransformacjaKoncowa = OstateczneDopasowanie;
            }
            obrabiacz.ComputeProgess = 85;
            System.Threading.Thread.Sleep(10);

            DORDANOR.speech.Oceniacze.Oceniacz _Oceniacz = new Oceniacze.Oceniacz();

            OcenaZWykresow[] WynikiDodatkoweNiemauszczwyKryteria = new OcenaZWykresow[6];
            // The frequency and spectrogram scores use tempTransformacjaKoncowa, which at this
            // point always equals OstateczneDopasowanie; the length score compares the two raw
            // sound lengths.
            WynikiDodatkoweNiemauszczwyKryteria[0].wartoscOceny = _Oceniacz.OcenCzestosciPodstawowe(W_czestosc, Z_czestosc, tempTransformacjaKoncowa, rysujemyCzestoscPodst);
            WynikiDodatkoweNiemauszczwyKryteria[0].nazwa = "Czestosci";

            WynikiDodatkoweNiemauszczwyKryteria[1].wartoscOceny = _Oceniacz.OcenDlugoscWypowiedzi(W_Obudowany.dlugoscDzwieku(), Z_Obudowany.dlugoscDzwieku());
            WynikiDodatkoweNiemauszczwyKryteria[1].nazwa = "Dlugosci";

            WynikiDodatkoweNiemauszczwyKryteria[2].wartoscOceny = _Oceniacz.OcenSpektrogram(W_specy, Z_specy, tempTransformacjaKoncowa, rysujemySpekt);
            WynikiDodatkoweNiemauszczwyKryteria[2].nazwa = "Spektrogram";
            // All pairs are rebuilt with smoothing 2 for both groups (the additional group gets
            // (2+2)/2 = 2) in place of the configured values before the incorrectness charts are
            // built from them.
            WszytsoWazne.TransformujSie(2, 2, tempTransformacjaKoncowa);

            //Tworzymy wykres niepoprawności wypowiedzi jako uśrednienie wykresów niepoprawności wszystkich kryteriów
            short[][] TablicaposzczegInformacjiOniepoprawnosci = new short[zmiennaIteracyjna][];
            for (int i = 0; i < zmiennaIteracyjna; i++)
            {
                // One incorrectness chart per pair, taken from the pattern chart and the aligned
                // recorded chart in flat index order.
                TablicaposzczegInformacjiOniepoprawnosci[i] = _Oceniacz.WykresNiepoprawnosci(WszytsoWazne.WzorzecNumer(i), WszytsoWazne.ZgranyNumer(i));
            }

            // UsrednijTranformacje combines the per-pair charts into one; its mean, summed in a
            // long and truncated to int, becomes the Niepoprawnosci score.
            short[] transformatNiepoprwnosci = UsrednijTranformacje(TablicaposzczegInformacjiOniepoprawnosci);
            long sumaDlaTransformatyNiepoprawnosiWipowiedzi = 0;
            for (int i = 0; i < transformatNiepoprwnosci.Length; i++)
            {
                sumaDlaTransformatyNiepoprawnosiWipowiedzi += transformatNiepoprwnosci[i];
            }
            WynikiDodatkoweNiemauszczwyKryteria[3].wartoscOceny = (int)(sumaDlaTransformatyNiepoprawnosiWipowiedzi / transformatNiepoprwnosci.Length);
            WynikiDodatkoweNiemauszczwyKryteria[3].nazwa = "Niepoprawnosci";

            // Pattern length from dlugoscDzwieku divided by 160 with integer division; for example
            // 32000 gives 200.
            WynikiDodatkoweNiemauszczwyKryteria[4].wartoscOceny = W_Obudowany.dlugoscDzwieku() / 160;
            WynikiDodatkoweNiemauszczwyKryteria[4].nazwa = "DlogoscMsWzorca";

            WynikiDodatkoweNiemauszczwyKryteria[5].wartoscOceny = _Oceniacz.OcenTransformacje(tempTransformacjaKoncowa);
            WynikiDodatkoweNiemauszczwyKryteria[5].nazwa = "Tempo";

            // Assigned before the drawing step, which only rebinds the local variable to the
            // smoothed result, so this field keeps referencing the array as built here.
            DORDANOR.speech.Ztablicowane.Wykresy.Niepoprawnosci = transformatNiepoprwnosci;

            obrabiacz.ComputeProgess = 90;
            System.Threading.Thread.Sleep(10);

            //Teraz zapakowac status oceny słówka w dane
            WynikiOcen = new OcenaZWykresow[ValueOfLoss.Length + WynikiDodatkoweNiemauszczwyKryteria.Length];
            // WynikiOcen holds the per-pair scores in flat index order followed by the six extra
            // scores; with 12 cepstral rows and 22 additional pairs, indexes 0–44 are per-pair and
            // 45–50 are Czestosci through Tempo.
            for (int i = 0; i < WynikiOcen.Length; i++)
            {
                if (i < ValueOfLoss.Length)
                {
                    WynikiOcen[i] = ValueOfLoss[i];
                }
                else
                {
                    WynikiOcen[i] = WynikiDodatkoweNiemauszczwyKryteria[i - ValueOfLoss.Length];
                }
            }

            //   _____________________________________prezentacje wyników niepoprawności_________
            if (rysyjemyNiepoprawnosci)
            {
                DORDANOR.speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp Rysownik = new speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
                DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz _wygladzacz = new ObrabiaczeWykresow.Wygladzacz();

                // Smoothed with parameters 20 and 2 only for the bitmap.
                transformatNiepoprwnosci = _wygladzacz.WygladzaWykres(transformatNiepoprwnosci, 20, 2);

                Rysownik.SaveDataAsBitmap(transformatNiepoprwnosci, Ztablicowane.ScierzkaBmp.sciezka_doBmp + "Niepoprawnosci.bmp"
                    , this.DlugoscWykresow, 200, 1, -100);
            }

            obr.ComputeProgess = 100;
            System.Threading.Thread.Sleep(10);



            //zapiszemy sobie energię obu nagrań
            WszytsoWazne.WzorzecNumer(WstepneWygladzania.Length).TransformujSieIStworzDane(new Int16[1], 20);
            // Flat index WstepneWygladzania.Length is the first final pair, energia. Both energy
            // charts are rebuilt with the one-element transformation and smoothing 20 and read
            // before the recorded one is transformed again, so W_wykresEnergii and Z_wykresEnergii
            // hold charts built with that one-element array.
            WszytsoWazne.ZgranyNumer(WstepneWygladzania.Length).TransformujSieIStworzDane(new Int16[1], 20);
            speech.Ztablicowane.Wykresy.W_wykresEnergii = WszytsoWazne.WzorzecNumer(WstepneWygladzania.Length).Zwroc_Wygladz_();
            speech.Ztablicowane.Wykresy.Z_wykresEnergii = WszytsoWazne.ZgranyNumer(WstepneWygladzania.Length).Zwroc_Wygladz_();
            // Has to come after the reads above, because it replaces the state that Zwroc_Wygladz_
            // returns; the result is the recorded energy aligned with OstateczneDopasowanie.
            WszytsoWazne.ZgranyNumer(WstepneWygladzania.Length).TransformujSieIStworzDane(OstateczneDopasowanie, 20);
            speech.Ztablicowane.Wykresy.Z_wykresEnergiiPoTransformacji = WszytsoWazne.ZgranyNumer(WstepneWygladzania.Length).Zwroc_Wygladz_();

            // Rebuilds all pairs with the recorded smoothing values, replacing the smoothing-2
            // state left by the incorrectness step, before each pair is drawn.
            if (rysujemy)
            {
                //Transformujemy wykresy
                WszytsoWazne.TransformujSie(minWygladz1, minWygladz2, tempTransformacjaKoncowa);

                for (int i = 0; i < zmiennaIteracyjna; i++)
                {
                    // Indexes below 10 get a leading zero, so file names carry two digits, e.g.
                    // "05 Cepst5".
                    String s = "";
                    if (i < 10)
                        s = "0";
                    RysujKryteriaFunkcji(s+i+" "+WszytsoWazne.NazwaNumer(i), WszytsoWazne.WzorzecNumer(i), WszytsoWazne.ZgranyNumer(i));
                }
            }
            if (rysujemyAmplituda)
            {
                DORDANOR.speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp Rysownik2 = new speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
                // Draws the raw sound returned by ZwrocDzwiek of each recording, as Amplituda1 and
                // Amplituda2.
                Rysownik2.SaveDataAsBitmap(W_Obudowany.ZwrocDzwiek(),
                        Ztablicowane.ScierzkaBmp.sciezka_doBmp + "Amplituda1.bmp", DlugoscWykresow, 200, 256, 0);
                Rysownik2.SaveDataAsBitmap(Z_Obudowany.ZwrocDzwiek(),
                    Ztablicowane.ScierzkaBmp.sciezka_doBmp + "Amplituda2.bmp", DlugoscWykresow, 200, 256, 0);
            }

        }

        /// <summary>
        /// Dopasuje funkcję do siebie w zwykły sposób,
        /// na podstawie pierwszego wygładzenia,
        /// dopasowując je do siebie w ważnych miejscach
        /// </summary>
        /// <param name="WstepneWygladzania"></param>
        /// <param name="wagi"></param>
        /// <param name="gruboscWstepnegoWygladzenia"></param>
        /// <returns></returns>
        public short[] DopasujZGrubszaFunkcje(Porownywacz.DwaWykresy[] WstepneWygladzania,
            int[] wagi, int gruboscWstepnegoWygladzenia
            )
        {
            // Each pair's pattern and recorded charts are first rebuilt with the same one-element
            // transformation and the coarse smoothing. DopasujDwieFunkcje then matches them with
            // the flag false, and UsrednijTranformacje combines the per-pair results into the
            // single returned transformation.
            short[] transformacjaZGubsza = new short[1];

            for (int i = 0; i < WstepneWygladzania.Length; i++)
            {
                WstepneWygladzania[i].Wzorzec.TransformujSieIStworzDane(transformacjaZGubsza, gruboscWstepnegoWygladzenia);
                WstepneWygladzania[i].Zgrany.TransformujSieIStworzDane(transformacjaZGubsza, gruboscWstepnegoWygladzenia);
            }

            short[][] OstateczneDopasowanie = new short[WstepneWygladzania.Length][];
            for (int i = 0; i < WstepneWygladzania.Length; i++)
            {
                OstateczneDopasowanie[i] = m_DopasowywaczFunkcji.DopasujDwieFunkcje(WstepneWygladzania[i].Wzorzec, WstepneWygladzania[i].Zgrany, gruboscWstepnegoWygladzenia, false);
            }
            short[] transformacja = UsrednijTranformacje(OstateczneDopasowanie);
            return transformacja;
        }


        /// <summary>
        /// Dopasowuje funkcję wykresu do siebie na podstawie transformacji zgrubnej,
        /// składając ją z dopasowaniem przy drugim wygładzeniu
        /// </summary>
        /// <param name="SzczgoloweWygladzania"></param>
        /// <param name="wagi"></param>
        /// <param name="TransformacjaZGrubsza"></param>
        /// <returns></returns>
        public short[] DopasujSzczegolowoFunkcje(Porownywacz.DwaWykresy[] SzczgoloweWygladzania,
             int[] wagi, int gruboscDrugieWygladzenia,
            short[] TransformacjaZGrubsza
            )
        {

            // Pattern charts get the one-element transformation while recorded charts are warped
            // by the coarse one, so the detailed match is computed on already-aligned recorded
            // data.
            short[] transformacjaZGubsza = new short[1];
            for (int i = 0; i < SzczgoloweWygladzania.Length; i++)
            {
                SzczgoloweWygladzania[i].Wzorzec.TransformujSieIStworzDane(transformacjaZGubsza, gruboscDrugieWygladzenia);
                SzczgoloweWygladzania[i].Zgrany.TransformujSieIStworzDane(TransformacjaZGrubsza, gruboscDrugieWygladzenia);
            }

            short[][] OstateczneDopasowanie = new short[SzczgoloweWygladzania.Length][];



            for (int i = 0; i < SzczgoloweWygladzania.Length; i++)
            {
                // Because the detailed match was found on recorded charts already warped by the
                // coarse transformation, ZlozFunkcje combines the coarse transformation with each
                // detailed one; the per-pair results are then merged by UsrednijTranformacje.
                OstateczneDopasowanie[i] =
                      ZlozFunkcje(TransformacjaZGrubsza,
                    m_DopasowywaczFunkcji.DopasujDwieFunkcje(SzczgoloweWygladzania[i].Wzorzec, SzczgoloweWygladzania[i].Zgrany, gruboscDrugieWygladzenia, true));

            }

            short[] transforamtja = UsrednijTranformacje(OstateczneDopasowanie);
            return transforamtja;
        }



        public void RysujKryteriaFunkcji(String l, DawaczeWykresow.ProducentDanychWykresu Wzorzec, DawaczeWykresow.ProducentDanychWykresu Zgrany)
        {
            // Saves the current smoothed charts of one pair as wynik{l}_1.bmp (pattern) and
            // wynik{l}_2.bmp (recorded); they show whatever state the last
            // TransformujSieIStworzDane call on each producer left.
            DORDANOR.speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp Rysownik = new speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
            Rysownik.SaveDataAsBitmap(Wzorzec.Zwroc_Wygladz_(), Ztablicowane.ScierzkaBmp.sciezka_doBmp + "wynik" + l + "_1.bmp"
                , DlugoscWykresow, 200, 2, 0);

            Rysownik.SaveDataAsBitmap(Zgrany.Zwroc_Wygladz_(), Ztablicowane.ScierzkaBmp.sciezka_doBmp + "wynik" + l + "_2.bmp"
                , DlugoscWykresow, 200, 2, 0);


        }

        /// <summary>
        /// Grupuje wszystkie kryteria jakimi się będziemy opierali 
        /// O jest używany do przerzucania między wzorcami z WstepnychWygladzanych jak i KoncowychWygładzania
        ///  w zasadzie w celu oszczędności kodu
        /// </summary>
        internal class WszystkieKryteria
        {
            /// <summary>
            /// All three arrays must be set before any method is called; the index methods map one
            /// flat index across them in this field order.
            /// </summary>
            public DwaWykresy[] WstepneWygladzania;
            public DwaWykresy[] KoncoweWygladzania;
            public DwaWykresy[] DodatkoweWygladzania;
            /// <summary>
            /// Pattern charts always get a one-element transformation and recorded charts get
            /// OstateczneDopasowanie. The initial group uses the first smoothing, the final group
            /// the second, and the additional group their integer average, e.g. 9 and 4 give 6.
            /// </summary>
            public void TransformujSie(int gruboscWstepnegoWygladzenia, int gruboscDrugieWygladzenia,
                short[] OstateczneDopasowanie)
            {
                short[] transformacjaZGubsza = new short[1];

                for (int i = 0; i < WstepneWygladzania.Length; i++)
                {
                    WstepneWygladzania[i].Wzorzec.TransformujSieIStworzDane(transformacjaZGubsza, gruboscWstepnegoWygladzenia);
                    WstepneWygladzania[i].Zgrany.TransformujSieIStworzDane(OstateczneDopasowanie, gruboscWstepnegoWygladzenia);
                }

                for (int i = 0; i < KoncoweWygladzania.Length; i++)
                {
                    KoncoweWygladzania[i].Wzorzec.TransformujSieIStworzDane(transformacjaZGubsza, gruboscDrugieWygladzenia);
                    KoncoweWygladzania[i].Zgrany.TransformujSieIStworzDane(OstateczneDopasowanie, gruboscDrugieWygladzenia);
                }

                for (int i = 0; i < DodatkoweWygladzania.Length; i++)
                {
                    DodatkoweWygladzania[i].Wzorzec.TransformujSieIStworzDane(transformacjaZGubsza, (gruboscDrugieWygladzenia + gruboscWstepnegoWygladzenia) / 2);
                    DodatkoweWygladzania[i].Zgrany.TransformujSieIStworzDane(OstateczneDopasowanie, (gruboscDrugieWygladzenia + gruboscWstepnegoWygladzenia) / 2);
                }

            }

            /// <summary>
            /// zwracamy wzorzec wykresu o danym indeksie
            /// </summary>
            /// <param name="numer"></param>
            /// <returns></returns>
            public DORDANOR.speech.DawaczeWykresow.ProducentDanychWykresu WzorzecNumer(int numer)
            {
                // Index ranges: [0, W) initial, [W, W+K) final, [W+K, W+K+D) additional. With W=12
                // and K=11, index 12 gives final[0] (energia) and 23 gives additional[0]
                // (ekstrema). An index outside all ranges returns the freshly created producer.
                DORDANOR.speech.DawaczeWykresow.ProducentDanychWykresu Wzorzec = new DawaczeWykresow.ProducentDanychWykresu();
                if (numer < WstepneWygladzania.Length && numer >= 0)
                {
                    Wzorzec = WstepneWygladzania[numer].Wzorzec;
                }
                if (numer >= WstepneWygladzania.Length && numer < (KoncoweWygladzania.Length + WstepneWygladzania.Length))
                {
                    Wzorzec = KoncoweWygladzania[numer - WstepneWygladzania.Length].Wzorzec;
                }
                if (numer >= (KoncoweWygladzania.Length + WstepneWygladzania.Length) && numer < (WstepneWygladzania.Length + KoncoweWygladzania.Length + DodatkoweWygladzania.Length))
                {
                    Wzorzec = DodatkoweWygladzania[numer - (KoncoweWygladzania.Length + WstepneWygladzania.Length)].Wzorzec;
                }
                return Wzorzec;
            }
            
            /// <summary>
            /// zwracamy nagrany wykres o danym indeksie
            /// </summary>
            /// <param name="numer"></param>
            /// <returns></returns>
            public DORDANOR.speech.DawaczeWykresow.ProducentDanychWykresu ZgranyNumer(int numer)
            {
                // Uses the same index ranges as WzorzecNumer but returns the recorded chart; an
                // out-of-range index returns the freshly created producer.
                DORDANOR.speech.DawaczeWykresow.ProducentDanychWykresu Zgrany = new DawaczeWykresow.ProducentDanychWykresu();
                if (numer < WstepneWygladzania.Length && numer >= 0)
                {
                    Zgrany = WstepneWygladzania[numer].Zgrany;
                }
                if (numer >= WstepneWygladzania.Length && numer < (KoncoweWygladzania.Length + WstepneWygladzania.Length))
                {
                    Zgrany = KoncoweWygladzania[numer - WstepneWygladzania.Length].Zgrany;
                }
                if (numer >= (KoncoweWygladzania.Length + WstepneWygladzania.Length) && numer < (WstepneWygladzania.Length + KoncoweWygladzania.Length + DodatkoweWygladzania.Length))
                {
                    Zgrany = DodatkoweWygladzania[numer - (KoncoweWygladzania.Length + WstepneWygladzania.Length)].Zgrany;
                }
                return Zgrany;
            }

            
            /// <summary>
            /// zwracamy nazwę numeru
            /// </summary>
            /// <param name="numer"></param>
            /// <returns></returns>
            public String NazwaNumer(int numer)
            {
                // An index outside all three ranges returns "ERROR".
                String n = "ERROR";
                if (numer < WstepneWygladzania.Length && numer >= 0)
                {
                    n = WstepneWygladzania[numer].Nazwa;
                }
                if (numer >= WstepneWygladzania.Length && numer < (KoncoweWygladzania.Length + WstepneWygladzania.Length))
                {
                    n = KoncoweWygladzania[numer - WstepneWygladzania.Length].Nazwa;
                }
                if (numer >= (KoncoweWygladzania.Length + WstepneWygladzania.Length) && numer < (WstepneWygladzania.Length + KoncoweWygladzania.Length + DodatkoweWygladzania.Length))
                {
                    n = DodatkoweWygladzania[numer - (KoncoweWygladzania.Length + WstepneWygladzania.Length)].Nazwa;
                }
                return n;
            }
        }


        /// <summary>
        /// Klasa przechowuje pojedynczo wykres wzorca
        /// i wykres nagrany
        /// </summary>
        internal class DwaWykresy
        {
            /// <summary>
            /// Ogarnia jaki aktualnie mamy wykres
            /// </summary>
            public String Nazwa;
            
            public DORDANOR.speech.DawaczeWykresow.ProducentDanychWykresu Wzorzec;
            
            public DORDANOR.speech.DawaczeWykresow.ProducentDanychWykresu Zgrany;
                        
            /// <summary>
            /// Zgrywa się z wykresem, i normalizuje go. Ustawia jeszcze nazwę.
            /// </summary>
            /// <param name="Wykres_Wzorzec"></param>
            /// <param name="Wykres_Zgrany"></param>
            /// <param name="Opis"></param>
            public void ZgrajSieINormalizuj(short[] Wykres_Wzorzec, short[] Wykres_Zgrany, String Opis)
            {
                // Fresh producers are created on every call, so earlier transformation state is
                // discarded, and pairs built from the same source array still get independent
                // producers.
                Wzorzec = new DawaczeWykresow.ProducentDanychWykresu();
                Wzorzec.ZgrajSieINormalizuj(Wykres_Wzorzec);

                Zgrany = new DawaczeWykresow.ProducentDanychWykresu();
                Zgrany.ZgrajSieINormalizuj(Wykres_Zgrany);

                this.Nazwa = Opis;
            }
        }

        /// <summary>
        /// Struktura przechowująca każdy tworzony wynik oceny
        /// </summary>

        public struct OcenaZWykresow
        {
            /// <summary>
            /// Elements of a new array keep nazwa as null and wartoscOceny as 0 until they are set.
            /// </summary>
            public  String nazwa;
            public int wartoscOceny;
        }
    }
}
