/*
 * Turns the named scores from the comparison into final grades. OcenTo picks one score by name, or
 * combines several for Wszytsko, Spektrogram and Tempo. It can then map the result to 0–100
 * through PrzerobNaProcenty, which applies the arctangent curve in ZarkusujTangensuj. WagiOcen
 * supplies the weights for the overall mean, and KomentarzWynikuProcentowego turns a percentage
 * into a localized comment.
 */
using System;

namespace DORDANOR.speech.Oceniacze
{
	internal class OcenyKoncowe
	{
		/// <summary>
		/// Bands: 96 and above gives Ocena6, 80–95 Ocena5, 60–79 Ocena4, 40–59 Ocena3, 20–39
		/// Ocena2, 9–19 Ocena1, and 8 or below Ocena0. The bands cover every integer, so the
		/// asterisk string is always replaced.
		/// </summary>
		public string KomentarzWynikuProcentowego(Int32 Procenty)
		{
			String KomentarzCalowy = "********";
			if (Procenty >= 96)
				KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena6");
				
			if (Procenty < 96 && Procenty >= 80)
				KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena5");					
			
			if (Procenty < 80 && Procenty >= 60)
				KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena4");;					

			if (Procenty < 60 && Procenty >= 40)
                KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena3");;					

			if (Procenty < 40 && Procenty >= 20)
                KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena2");;					

			if (Procenty < 20 && Procenty > 8)			
                KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena1");;					

			if (Procenty <= 8)
                KomentarzCalowy = DORDANOR.speech.Ztablicowane.Jezyk.opis("Ocena0");;

			return KomentarzCalowy;
		}
		


	
		public Int32 OcenTo(Porownywacz.OcenaZWykresow[] moje_oceny, String Nazwa, Boolean przerobNaProcenty)
		{
			try{
				Int32 QQ = -1;
				// Finds the first entry with the requested name, where setting q to the length
				// ends the loop. With no match, QQ stays -1 and the base result is 0.
				for (Int32 q = 0; q < moje_oceny.Length; q++)
					if (moje_oceny[q].nazwa == Nazwa)
					{
						QQ = q;
						q = moje_oceny.Length;
					}

			
			
				Int32 Zwroc = 0; /* Oceny Szcegolowe */	if (QQ != -1) Zwroc = moje_oceny[QQ].wartoscOceny;



if (Nazwa == "Wszytsko")
	{
		// Weighted mean over all entries. With FiltrMel0 = 40 (weight 2) and Tempo = 10 (weight
		// 8), kk = 80 + 80 = 160 and the result is 160 / 2 = 80.
		Int32 kk = 0;
		for (Int32 q = 0; q < moje_oceny.Length; q++)
			kk+= WagiOcen(moje_oceny[q].nazwa, moje_oceny[q].wartoscOceny);
			
		double nn = (double) kk / (double) (moje_oceny.Length);
		Zwroc = (Int32) nn; 
	}





if (Nazwa == "Spektrogram")
	{
		// Averages the FiltrMel0 to FiltrMel4 entries, triples that mean, adds the Spektrogram
		// entry and halves the sum. Spektrogram 20 with FiltrMel values 10 and 20 gives (20 + 3 ×
		// 30 / 2) / 2 = 32.5, which is truncated to 32.
		Int32 Akk = 0;
		Int32 ggg = 0;
		for (Int32 i = 0; i < moje_oceny.Length; i++)
			for (Int32 q = 0; q < 5; q++)
				if (moje_oceny[i].nazwa == "FiltrMel" + (Int32)q)
				{
					Akk++;
					ggg+= moje_oceny[i].wartoscOceny;
				}
			
		double kj = (moje_oceny[QQ].wartoscOceny + (3*ggg)/(double)Akk)/(double)2;
		Zwroc = (Int32) kj;
	}



			
if (Nazwa == "Tempo")
	{
		// Uses the last entries named Dlugosci and Tempo, falling back to index 0 when one is
		// absent. Tempo is integer-divided by 3, so Tempo 10 and Dlugosci 5 give 3 + 5 = 8.
		Int32 bb = 0, bb2 = 0;
		for (Int32 q = 0; q < moje_oceny.Length; q++)
		{
			if (moje_oceny[q].nazwa == "Dlugosci")	bb  = q;		
			if (moje_oceny[q].nazwa == "Tempo")		bb2 = q;
		}
		Zwroc = (moje_oceny[bb2].wartoscOceny)/3
		      + (moje_oceny[bb].wartoscOceny);

	}



			
				Int32 ZwrocInt32 = 0;
				
			// Any exception raised above makes the method return 0.
			if (przerobNaProcenty) ZwrocInt32 = PrzerobNaProcenty(Nazwa,Zwroc); else ZwrocInt32 = Zwroc;
				return ZwrocInt32;
			}catch {return 0;}
		}




		/// <summary>
		/// Passes (A − score) × B to the curve. For Czestosci (A 110, B 2), a score of 85 gives 50,
		/// which maps to 50. Names without a case leave A and B at 0, so every score maps to 6.
		/// Wszytsko is recomputed with factor 1.2, replacing the first result.
		/// </summary>
		public Int32 PrzerobNaProcenty(String Nazwa, Int32 OcenaIn)
		{
			double A = 0, B = 0;
			switch (Nazwa)
			{
				case "Czestosci":			A = 110; 	B = 2;		break;
				case "energia":				A = 40;		B = 4;		break;
				case "Tempo":				A = 64;		B = 3; 		break;
				case "Spektrogram":			A = 80;		B = 3;		break;
				case "Wszytsko":			A = 95;		B = 4;		break;
			}

			Int32 jj = ZarkusujTangensuj((A - OcenaIn) * B ,1.1);
			if (Nazwa == "Wszytsko") jj = ZarkusujTangensuj((A - OcenaIn) * B ,1.2);	
			
			// The curve spans about −5 to 105 with factor 1.1 and −10 to 110 with factor 1.2,
			// hence the clamp to 0–100.
			jj = System.Math.Min(100,System.Math.Max(0,jj));
			return jj;
		}
			
		public Int32 ZarkusujTangensuj(Double IleProcent, Double mnoznik)
		{
			double Pmm = System.Math.Atan((IleProcent-50)/17);
			
			return (Int32) (mnoznik * (Pmm*100)/System.Math.PI + 50);			
		}	



			
		/// <summary>
		/// Multiplies a score by its name's weight and truncates, so ekstrema 7 × 0.5 gives 3.
		/// Weight 0 drops a score from the sum, DlogoscMsWzorca subtracts it, and names without a
		/// case keep weight 1.
		/// </summary>
		public Int32 WagiOcen(String Nazwa, Int32 OcenaIn)
		{
			double	WagaNazwy = 1;
			switch (Nazwa)
			{

					// tu nie duzo sie ciekawego dzieje nie ma sąłonych wag, wszystko 1

				case "energia":		WagaNazwy = 1;		break;
				case "dzwiecznosc":		WagaNazwy = 1;		break;
				case "amplituda":		WagaNazwy = 1;		break;
				case "obwiednia":		WagaNazwy = 1;		break;
				case "wyrazy":			WagaNazwy = 1;		break;
				case "zmianySABS":		WagaNazwy = 1;		break;

					
// tu dzieje sie wazne rzeczy
					
						
				case "FiltrMel0":			WagaNazwy = 2;		break;
				case "FiltrMel1":			WagaNazwy = 2;		break;
				case "FiltrMel2":			WagaNazwy = 2;		break;
				case "FiltrMel3":			WagaNazwy = 2;		break;
				case "FiltrMel4":			WagaNazwy = 2;		break;
					
				case "Cepst0":				WagaNazwy = 2;		break;
				case "Cepst1":				WagaNazwy = 1;		break;
				case "Cepst2":				WagaNazwy = 1;		break;
				case "Cepst3":				WagaNazwy = 1;		break;
				case "Cepst4":				WagaNazwy = 1;		break;
				case "Cepst5":				WagaNazwy = 1;		break;
				case "Cepst6":				WagaNazwy = 2;		break;
				case "Cepst7":			WagaNazwy = 1;		break;
				case "Cepst8":			WagaNazwy = 1;		break;
				case "Cepst9":			WagaNazwy = 1;		break;
				case "Cepst10":			WagaNazwy = 1;		break;
				case "Cepst11":			WagaNazwy = 1;		break;
				case "Cepst12":			WagaNazwy = 1;		break;
				case "Cepst13":			WagaNazwy = 1;		break;
				case "Cepst14":			WagaNazwy = 1;		break;
				case "Cepst15":			WagaNazwy = 1;		break;
					
				case "Cepst_W0":			WagaNazwy = 1;		break;
				case "Cepst_W1":			WagaNazwy = 1;		break;
				case "Cepst_W2":			WagaNazwy = 1;		break;
				case "Cepst_W3":			WagaNazwy = 1;		break;
				case "Cepst_W4":			WagaNazwy = 1;		break;
					
				case "zmianyS":			WagaNazwy = 0;		break;
				case "zmianyS0":			WagaNazwy = 0;		break;
				case "zmianyS1":			WagaNazwy = 0;		break;
				case "zmianyS2":			WagaNazwy = 0;		break;
				case "zmianyS3":			WagaNazwy = 0;		break;
				case "zmianyS4":			WagaNazwy = 0;		break;
				case "zmianyS5":			WagaNazwy = 0;		break;
				case "DlogoscMsWzorca":		WagaNazwy = -1;		break;						
				
				case "ekstrema":			WagaNazwy = 0.5F;	break;
				case "Czestosci":			WagaNazwy = 1;		break;
				case "Dlugosci":			WagaNazwy = 0.5F;	break;
				case "Spektrogram":			WagaNazwy = 22;		break;
				case "Niepoprawnosci":		WagaNazwy = 22;		break;
				case "OdwrotneWyrazy":		WagaNazwy = 1;		break;
				case "jasnosc0":			WagaNazwy = 8;		break;
				case "jasnosc1":			WagaNazwy = 8;		break;
				case "jasnosc2":			WagaNazwy = 8;		break;
				case "jasnosc3":			WagaNazwy = 8;		break;
				case "jasnosc4":			WagaNazwy = 8;		break;
				case "jasnosc5":			WagaNazwy = 8;		break;
				case "jasnosc6":			WagaNazwy = 8;		break;
				case "Tempo":				WagaNazwy = 8;		break;

			default : {new Exception("niZnamCie");} break;
			}
				



	// mnożymy Ocene przez Wage
			return (Int32)(OcenaIn * WagaNazwy);
		}
	}

	

}
